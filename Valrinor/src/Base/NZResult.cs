/*
 * Carries an outcome code, a description and a numeric status. SUCCESS is zero and every failure
 * code is negative, so isSuccess only compares against SUCCESS.
 */
using System.Collections.Generic;

namespace Valrinor.Base
{
	public class NZResult
	{
		public enum ResultCode
		{
			SUCCESS =0,
			INVALID_ARGUMENT =-1,
			CONNECTION_FAILED=-2,
			TIMEOUT=-3,
			INVALID_SERVER_RESPONSE=-4,
			PARSING_FAILED=-5,
			INTERNAL_ERROR=-99
		}

		private ResultCode m_code;
		private string m_description;
		private int m_status;

		#region constructors
		public NZResult() : this(NZResult.ResultCode.SUCCESS, "")
		{
		}

		public NZResult(ResultCode code, string description)
		{
			m_code = code;
			m_description = description;
		}

		public NZResult(ResultCode code, string description, int status)
		{
			m_code = code;
			m_description = description;
			m_status = status;
		}

		public NZResult(Dictionary<string, object> dic)
		{
			// Each field is set only when its key exists, so an empty dictionary yields SUCCESS
			// with a null description and status 0. Values are unboxed directly: code and status
			// must be boxed int, and a boxed long or double throws InvalidCastException.
			if (dic.ContainsKey("code"))
				m_code = (ResultCode) dic["code"];
			if (dic.ContainsKey("description"))
				m_description = (string) dic["description"];
			if (dic.ContainsKey("status"))
				m_status = (int) dic["status"];
		}
		#endregion

		#region Properties
		public ResultCode code {
			get {
				return m_code;
			}
		}

		public string description {
			get {
				return m_description;
			}
		}

		public int status {
			get {
				return m_status;
			}
		}
		#endregion

		public bool isSuccess()
		{
			return code == ResultCode.SUCCESS;
		}

		public override string ToString()
		{
			return "NZResult(" + code + ", " + description + ")";
		}
	}
}
