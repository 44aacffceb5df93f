/*
 * Provides a process-wide logger whose static methods all work through the single NZDebug
 * instance. On first use, the static constructor picks format strings based on whether the game
 * runs in the editor. In the editor these are Unity-styled; elsewhere they are plain. In the
 * editor it also hooks Unity's log callback. Each public call checks the locked log level, then
 * formats the time, managed thread id and message. The text goes either to the Unity_* writers,
 * which can also forward to NetworkLogger, or to the System_* writers, which add stack traces for
 * errors. Warnings and exceptions skip the level check.
 */
using System;
using System.Threading;
using System.Diagnostics;
using UnityEngine;

using Valrinor.Base.Logger;

namespace Valrinor.Base
{
	/// <summary>
	/// ネイティブプラグインデバック用クラス
	/// プラグインがDLLとして公開された場合はUnityフレームワークの知識なしで利用されるため、
	/// 汎用のSystem.Diag名前空間も取り込んだ新しいログクラスを用意する
	/// </summary>
	public partial class NZDebug : NZSingleton<NZDebug>
	{
		/// <summary>
		/// Levels are ordered, so a message is written when the current level is at least its own.
		/// NONE silences Verbose, Debug and Error, but not Warning or Exception.
		/// </summary>
		public enum LogLevel
		{
			NONE = 0,
			ERROR = 1,
			DEBUG = 2,
			VERBOSE = 3
		}

		/// <summary>
		/// Reads and writes go through _sync, so threads calling the static log methods see a
		/// consistent level. The default, VERBOSE, lets every level through.
		/// </summary>
		private LogLevel level { get { lock (_sync) { return _level; } } set { lock (_sync) { _level = value; } } }
		private LogLevel _level = LogLevel.VERBOSE;
		private object _sync = new object();

		private const int MAX_LINES = 200;

		public bool useUnityLog = true;
		public bool useNetworkLog = false;

		#region format strings
		private static string __prefixEnter;
		private static string __prefixLeave;
		private static string __prefixCallback;

		private static string __fmtVerbose;
		private static string __fmtDebug;
		private static string __fmtError;
		private static string __fmtWarning;
		#endregion

		static NZDebug()
		{
			// In the editor, messages carry Unity rich-text colour tags. Outside it, they get
			// plain [PLUGIN] tags and go through the System_* writers.
			NZDebug.Instance.useUnityLog = Application.isEditor;
			NZDebug.Instance.useNetworkLog = false;

			if (NZDebug.Instance.useUnityLog) {
				// Every message Unity logs, including ones not written by NZDebug, reaches
				// AddBufferedLog. The stack trace is passed on too for anything other than plain
				// Log entries.
				Application.RegisterLogCallback(NZDebug.Instance.__UnityLogCallback);

				__prefixEnter		= "<color=cyan>[ENTER]</color> ";
				__prefixLeave		= "<color=cyan>[LEAVE]</color> ";
				__prefixCallback	= "<color=cyan>[CALLBACK]</color> ";

				__fmtVerbose		= "<color=green>[{0}][VERBOSE][{1}]</color> {2}";
				__fmtDebug			= "<color=yellow>[{0}][DEBUG][{1}]</color> {2}";
				__fmtError			= "[{0}][ERROR][{1}] {2}";
				__fmtWarning		= "[{0}][WARNING][{1}] {2}";
				if (NZDebug.Instance.useNetworkLog)
					NetworkLogger.Initialize();
			}
			else {
				__prefixEnter		= "[PLUGIN][ENTER] ";
				__prefixLeave		= "[PLUGIN][LEAVE] ";
				__prefixCallback	= "[PLUGIN][CALLBACK] ";

				__fmtVerbose		= "[PLUGIN][{0}][VERBOSE][{1}] {2}";
				__fmtDebug			= "[PLUGIN][{0}][DEBUG][{1}] {2}";
				__fmtError			= "[PLUGIN][{0}][ERROR][{1}] {2}";
				__fmtWarning		= "[PLUGIN][{0}][WARNING][{1}] {2}";
			}
		}

		#region Internal
		private void AddBufferedLog(string log)
		{
		}

		private void __UnityLogCallback(string condition, string stackTrace, LogType type)
		{
			AddBufferedLog(condition);
			
			if (type != LogType.Log) {
				AddBufferedLog(stackTrace);
			}
		}

		private void Unity_Log(string log)
		{
			UnityEngine.Debug.Log(log);
			if (useNetworkLog)
				NetworkLogger.LogMessage("LOG", log);
		}

		private void Unity_LogWarning(string log)
		{
			UnityEngine.Debug.LogWarning(log);
			if (useNetworkLog)
				NetworkLogger.LogMessage("WARNING", log);
		}

		private void Unity_LogError(string log)
		{
			UnityEngine.Debug.LogError(log);
			if (useNetworkLog)
				NetworkLogger.LogMessage("ERROR", log);
		}
		
		private void Unity_LogException(Exception e)
		{
			UnityEngine.Debug.LogException(e);
			if (useNetworkLog)
				NetworkLogger.LogMessage("EXCEPTION", e.ToString());
		}

		private void System_Log(string log)
		{		
			UnityEngine.Debug.Log(log);
			AddBufferedLog(log);
		}

		private void System_LogWarning(string log)
		{
			System_Log(log);
		}

		private void System_LogError(string log)
		{
			try {
				System_Log(log);
				// Skipping 3 frames drops PrintStackTrace, System_LogError and Error itself, so
				// the printed trace starts at the code that called NZDebug.Error.
				PrintStackTrace(3);
			}
			catch(Exception e) {
				// If writing the message throws, that exception's text and a full trace are
				// written instead.
				System_Log(e.ToString());
				PrintStackTrace(0);
			}
		}

		private void System_LogException(Exception e)
		{
			try {
				System_Log(e.ToString());
			}
			catch (Exception ex) {
				System_Log(ex.ToString());
				PrintStackTrace(0);
			}
		}

		private void PrintStackTrace(int skipFrames)
		{
			// Each frame becomes its own line. Without debug symbols, the file name prints empty
			// and the line number prints as 0.
			StackTrace stackTrace = new StackTrace(skipFrames, true);
			string tab = "    ";

			for (int i = 0; i < stackTrace.FrameCount; i++) {
				StackFrame sf = stackTrace.GetFrame(i);
				System_Log(string.Format(tab + " at {0} in {1}:{2}", sf.GetMethod(), sf.GetFileName(), sf.GetFileLineNumber()));
			}
		}
		#endregion

		public static LogLevel logLevel { get { return Instance.level; } set { Instance.level = value; } }

		public static void Enter(string method)
		{
			Verbose(__prefixEnter + method);
		}

		public static void Enter(string method, string messages)
		{
			// For example, Enter("Load", "start") logs the enter prefix followed by "Load - start"
			// at VERBOSE level.
			Enter(method + " - " + messages);
		}

		public static void Leave(string method)
		{
			Verbose(__prefixLeave + method);
		}

		public static void Leave(string method, string messages)
		{
			Leave(method + " - " + messages);
		}

		public static void Callback(string method)
		{
			Verbose(__prefixCallback + method);
		}

		public static void Callback(string method, string messages)
		{
			Callback(method + " - " + messages);
		}

		public static void Verbose(string log)
		{
			// Format fields are {0} the local time, {1} the managed thread id and {2} the message.
			// Below VERBOSE nothing is formatted at all.
			if (logLevel >= LogLevel.VERBOSE) {
				if (Instance.useUnityLog)
					Instance.Unity_Log(string.Format(__fmtVerbose, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
				else
					Instance.System_Log(string.Format(__fmtVerbose, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
			}
		}

		public static void Debug(string log)
		{
			if (logLevel >= LogLevel.DEBUG) {
				if (Instance.useUnityLog)
					Instance.Unity_Log(string.Format(__fmtDebug, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
				else
					Instance.System_Log(string.Format(__fmtDebug, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
			}
		}

		public static void Error(string log)
		{
			if (logLevel >= LogLevel.ERROR) {
				if (Instance.useUnityLog)
					Instance.Unity_LogError(string.Format(__fmtError, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
				else
					Instance.System_LogError(string.Format(__fmtError, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
			}
		}

		public static void Warning(string log)
		{
			// Warnings might be important so still log even when loglevel is ERROR
			if (Instance.useUnityLog)
				Instance.Unity_LogWarning(string.Format(__fmtWarning, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
			else
				Instance.System_LogWarning(string.Format(__fmtWarning, DateTime.Now, Thread.CurrentThread.ManagedThreadId, log));
		}

		public static void Exception(Exception e)
		{
			// Exception ignores the level and passes the exception object itself, so Unity shows
			// the exception's own stack trace.
			if (Instance.useUnityLog)
				Instance.Unity_LogException(e);
			else
				Instance.System_LogException(e);
		}

		public static void SaveBufferedLogs(string filePath)
		{
			if (string.IsNullOrEmpty(filePath))
				return;

			Warning("log buffereing disabled");
		}
	}
}
