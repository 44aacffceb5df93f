using System.Text;
using UnityEngine;

namespace Valrinor.Base
{
    public class NZByteReader
    {
        byte[] _bytes;
        int _offset = 0;

        public NZByteReader(byte[] bytes) { _bytes = bytes; }
        public NZByteReader(TextAsset asset) { _bytes = asset.bytes; }

        public bool canRead { get { return (_bytes != null && _offset < _bytes.Length); } }

        static string ReadLine(byte[] bytes, int start, int count)
        {
            return System.Text.Encoding.UTF8.GetString(bytes, start, count);
        }

        public string ReadLine()
        {
            return ReadLine(true);
        }

        /// <summary>
        /// Read a 'line' of text from the memory buffer containing line separators CR and/or LF
        /// If more than one CR and/or LF are adjacent, they will also be returned as blank lines.
        /// </summary>
        public string ReadLine(bool skipEmptyLines)
        {
            int max = _bytes.Length;

            // Skips every byte below 32, so leading tabs and other control bytes are dropped along
            // with CR and LF.
            if (skipEmptyLines)
            {
                while (_offset < max && _bytes[_offset] < 32) ++_offset;
            }

            int end = _offset;

            if (end < max)
            {
                for (; ; )
                {
                    if (end < max)
                    {
                        int val = _bytes[end++];
                        // CR LF ends the line at CR; the LF then yields an empty line unless empty
                        // lines are skipped.
                        if (val == '\n' || val == '\r') break;
                    }
                    else
                    {
                        // Counts a virtual separator past the end so the length below stays
                        // uniform: for "ab", end becomes 3 and 3 - 0 - 1 gives 2.
                        ++end;
                        break;
                    }
                }

                string line = ReadLine(_bytes, _offset, end - _offset - 1);
                _offset = end;
                return line;
            }
            else
            {
                // Null marks the buffer as exhausted.
                _offset = max;
                return null;
            }
        }
    }
}
