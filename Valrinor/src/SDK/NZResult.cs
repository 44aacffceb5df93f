/*
 * Models the outcome of an SDK request as a dictionary whose code, description and message entries
 * are exposed as typed properties, with NZResult<T> adding a typed content entry. Getters read
 * through GetValueOrDefault, so missing or unconvertible entries fall back to defaults, while
 * setters write straight into the dictionary. NZResultCode holds the integer codes compared
 * against code, and _NZResultCode names the same kind of values, several of them shared.
 */
using System;
using System.Collections.Generic;

namespace Valrinor.SDK {
	[Serializable]
	public class NZResult : NZObject<string, object> {
		#region enum & Constants

		private static readonly string keyCode = "code";
		private static readonly string keyDescription = "description";
		private static readonly string keyMessage = "message";

		public class NZResultCode {
			public static readonly int Success 				= 200;
			public static readonly int BadRequest 			= 400;
			public static readonly int AuthFailure 			= 401;
			public static readonly int Forbidden 			= 403;
			public static readonly int NotFound 			= 404;
			public static readonly int NotExistData			= 406;
            /// <summary>
            /// Shares 406 with NotExistData, so a code of 406 matches both constants and
            /// comparisons cannot tell them apart.
            /// </summary>
            public static readonly int AlreadyUsedIDPAccount = 406;
			public static readonly int ConflictData			= 409;
			public static readonly int InternalError		= 500;
			public static readonly int ServiceUnavailable	= 503;
			public static readonly int NetworkFailure		= 1001;
			public static readonly int ServerTimeout		= 2001;
			public static readonly int ServerException 		= 2002;
			public static readonly int ServerInvalidResponse = 2003;
			public static readonly int ServerConnectionFailed = 2004;
			public static readonly int InitializationFailed = 3000;
			public static readonly int NotInitialized		= 3001;
			public static readonly int NotAuthorized		= 3002;
			public static readonly int InvalidParameter		= 4000;
			public static readonly int ClientException		= 4001;
			public static readonly int InvalidState			= 4002;
            public static readonly int IdpAuthFailure       = 4010;
			public static readonly int UserCanceled			= 9001;
			public static readonly int AppTerminate			= 9900;
			public static readonly int Failure				= 9999;
		}

		public enum _NZResultCode
		{
			Success						 	= 200,
			BadRequest					 	= 400,
			AuthFailure					 	= 401,
			Forbidden					 	= 403,
			NotFound				      	= 404,
			NotExistData				 	= 406,
			ConflictData				 	= 409,

			InternalError				 	= 500,
			UnderMainternance			 	= 503,

			NetworkFailure				 	= 1001,
			ServerTimeout				 	= 2001,
			ServerConnectionFailed		 	= 2004,

			InitializationFailed         	= 3000,
			NotInitialized				 	= 3001,
			NotAuthorized				 	= 3002,
			InvalidParameter			 	= 4000,
			ClientException				 	= 4001,
            IdpAuthFailure                  = 4010, 

            UserCanceled                 	= 9001,
			AppTerminate				 	= 9900,
			Failure						 	= 9999,

			// 예비
			PlayerPunishment				= 461,

			/// <summary>
			/// Several members reuse one value: PromotionNotExist is 406, CouponInvalid 403,
			/// CouponServerError 503, PlayerPunishment and CouponSoldout 461, CouponExceed and
			/// MessageBoxIdNotFound 463; for such a value Enum.ToString may return either name.
			/// </summary>
			PromotionNotExist              	= NotExistData,

			CouponInvalid                   = Forbidden,		// 유효하지 않은 쿠폰입니다.
			CouponUsed                      = 460,		// 이미 사용된 쿠폰입니다.
			CouponSoldout                   = 461,		// 쿠폰이 소진되었습니다.
			CouponExpired                   = 462,		// 유효기간이 지난 쿠폰입니다.
			CouponExceed                    = 463,		// 이미 지급된 쿠폰입니다.
			CouponNotOwner                  = 464,		// 본인의 쿠폰이 아닙니다.
			CouponServerError               = UnderMainternance, 	// 아이템릿협 서버 오류.
															// 입력값 오류
															// 전문 불일치(사용하지 않는 상태값)
															// 운영계통신(Timeout또는 Connection Refused)

			MessageBoxIdNotFound = 463,
		}
		#endregion
		public new int code {
			get {
				// A dictionary without a readable code entry reads as Failure (9999), so isSuccess
				// is false for it.
				return this.GetValueOrDefault<string,int>(keyCode, NZResult.NZResultCode.Failure);
			} internal set {
				this[keyCode] = value;
			}
		}

		public new string description {
			get {
				return this.GetValueOrDefault<string,string>(keyDescription, "");
			} internal set {
				this[keyDescription] = value;
			}
		}

		public string message {
			get {
				return this.GetValueOrDefault<string,string>(keyMessage, "");
			} internal set {
				// Null is stored as an empty string, matching the getter's default.
				if(value == null)
					this[keyMessage] = "";
				else
					this[keyMessage] = value;
			}
		}

		public bool isSuccess
		{
			get{ 
				return this.code == NZResult.NZResultCode.Success;
			}
		}

		internal NZResult()
		{ }

		internal NZResult (int code, string description)
		{
			this.code = code;
			this.description = description;
		}

		internal static NZResult Create(int code)
		{
			NZResult result = new NZResult ();
			result.code = code;
			// The description is the code's decimal text, e.g. Create(404) gives code 404 and
			// description "404".
			result.description = code.ToString ();
			return result;
		}

		internal NZResult(Dictionary<string,object> dic) : base(dic) { }

		public override string ToString(){
			// Replaces the AsJson-based ToString with three CRLF-separated lines for code, message
			// and description.
			return string.Format("code : {0} \r\nmsg : {1} \r\ndescription : {2}", code.ToString(), message, description);
		}
	}

	[Serializable]
	public sealed class NZResult<T> : NZResult
	{
		#region Constants
		private static readonly string keyContent = "content";
		#endregion
		#region Public Properties

		/// <summary>
		/// The produced(response) contents from requesting of server.
		/// </summary>
		/// <value>This NZResult produced(responed) T content.</value>
		public new T content
		{ get
			{
				// Enum content is unboxed straight from the stored entry, skipping the defaulting
				// lookup; other types fall back to default(T) when missing or unconvertible.
				if (typeof(T).IsEnum)
					return (T)this[keyContent];
				return this.GetValueOrDefault<string,T>(keyContent, default(T));
			} 
			internal set
			{
				this[keyContent] = value;
			}
		}
		#endregion

		#region Internal Methods

		internal NZResult()
		{ }
		
		internal NZResult (int code, string description)
		{
			this.code = code;
			this.description = description;
		}

		internal NZResult(Dictionary<string,object> dic) : base(dic) { }

		#endregion
		#region Public Methods
		public override string AsJson(bool detailed = true)
		{
			if (detailed)
				return base.AsJson(detailed);

			// Works on a copy, so removing content leaves this result unchanged; the short form is
			// then the detailed serialization of a plain NZResult without content.
			Dictionary<string,object> dic = new Dictionary<string, object>(this.AsDictionary());
			dic.Remove ("content");

			NZResult result = new NZResult (dic);

			return result.AsJson (true);
		}
		#endregion
	}
}
