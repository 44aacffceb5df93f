using Valrinor.Internal;
using Valrinor.SDK;
using Valrinor.SDK.Internal;
using System;
using System.Collections.Generic;

namespace Valrinor.SDK
{
	/// <summary>
	/// 특정 이벤트 및 행동에 대한 로그를 서버로 전송하거나 지역적으로 데이터를 관리하는 기능을 제공합니다.
	/// </summary>
	public sealed class NZLogBucket
	{
		/// <summary>
		/// All members apart from the nested NZPlayerGameData type are static, so instances of this
		/// class carry no state.
		/// </summary>
		public NZLogBucket() { }

		/// <summary>
		/// 현재 진행중인 플레이에 대한 정보를 읽고 쓰는 속성입니다.
		/// 텔랩으로 게임정보를 가져오지 않고 클라이언트 사이드에서 가지고 있는 정보를 활용하거나,
		/// 사전에 텔랩에서 전달한 방식대로 클라이언트에서 가공한 정보를 기록해 둘 때 사용할 수 있습니다.
		/// 이는 텔랩으로 전송하는 이벤트 로그에 삽입되도록 활용됩니다.
		/// 영역을 초기화 할 필요 없이 항상 새로운 NZPlayerGameData 객체를 돌려주므로
		/// 참조로 인한 값 고유 문제에 대해서는 걱정하지 않으셔도 됩니다.
		/// </summary>
		public static NZPlayerGameData playerGameData
		{
			// Each read builds a fresh NZPlayerGameData. The class holds no fields, so every
			// property access is a broker request and all instances see the same stored values.
			get { return new NZPlayerGameData(); }
		}

		#region SendLog

		/// <summary>
		/// 정의된 로그코드에 정의된 필수 항목을 전송하는 로그를 전송합니다.
		/// 기본적인 필수 항목을 제외한 다른 정보는 포함되지 않습니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <returns>곧 Obsolete될 예정</returns>
		[Obsolete]
		public static NZResult SendLog(string code)
		{
			// Missing tags are sent as empty strings and the body as an empty dictionary, so none
			// of them is null in the payload.
			return SendLog(code, "", "", new Dictionary<string, object>());
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 필수 항목을 전송하는 로그를 전송합니다.
		/// 기본적인 필수 항목과 body를 합쳐 보냅니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="body"> 전송할 로그에 필요한 정보를 나타내는 Dictionary </param>
		/// <returns>곧 Obsolete될 예정</returns>
		[Obsolete]
		public static NZResult SendLog(string code, Dictionary<string, object> body)
		{
			return SendLog(code, "", "", body);
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 필수 항목을 전송하는 로그를 전송합니다.
		/// 기본적인 필수 항목과 tag1, body를 합쳐 보냅니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="tag1"> 요청에 필요한 갬창(id, 이름 등)</param>
		/// <param name="body"> 전송할 로그에 필요한 정보를 나타내는 Dictionary </param>
		/// <returns>곧 Obsolete될 예정</returns>
		[Obsolete]
		public static NZResult SendLog(string code, string tag1, Dictionary<string, object> body)
		{
			// The omitted tag2 is sent as an empty string, not null.
			return SendLog(code, tag1, "", body);
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 필수 항목을 전송하는 로그를 전송합니다.
		/// 기본적인 필수 항목과 tag1, tag2, body를 합쳐 보냅니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="tag1"> 요청에 필요한 갬창(id, 이름 등)</param>
		/// <param name="tag2"> 요청에 필요한 갬창(id, 이름 등)</param>
		/// <param name="body"> 전송할 로그에 필요한 정보를 나타내는 Dictionary </param>
		/// <returns>곧 Obsolete될 예정</returns>
		[Obsolete]
		public static NZResult SendLog(string code, string tag1, string tag2, Dictionary<string, object> body)
		{
			using (new Logger())
			{
				// Waits in Acquire until the broker answers. The keys code, tag1, tag2 and logBody
				// are always present, and null arguments are passed as they are.
				return InterfaceBroker.Request("Valrinor://LogBucket.sendLog", () => new Dictionary<string, object>
										 {
											 { "code", code },
											 { "tag1", tag1 },
											 { "tag2", tag2 },
											 { "logBody", body }
										 }).Acquire();
			}
		}

		/// <summary>
		/// SendLog를 호출하고 결과를 콜백 함수로 처리합니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="callback"> 처리될 결과를 처리할 콜백 함수 </param>
		[Obsolete]
		public static void SendLog(string code, Action<NZResult> callback)
		{
			// The tags and body take the same defaults as the blocking overloads, and the result
			// then goes to callback.
			SendLog(code, "", "", new Dictionary<string, object>(), callback);
		}

		/// <summary>
		/// SendLog를 호출하고 결과를 콜백 함수로 처리합니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="body"> 전송할 로그에 필요한 정보를 나타내는 Dictionary </param>
		/// <param name="callback"> 처리될 결과를 처리할 콜백 함수 </param>
		[Obsolete]
		public static void SendLog(string code, Dictionary<string, object> body, Action<NZResult> callback)
		{
			SendLog(code, "", "", body, callback);
		}

		/// <summary>
		/// SendLog를 호출하고 결과를 콜백 함수로 처리합니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="tag1"> 요청에 필요한 갬창(id, 이름 등)</param>
		/// <param name="body"> 전송할 로그에 필요한 정보를 나타내는 Dictionary </param>
		/// <param name="callback"> 처리될 결과를 처리할 콜백 함수 </param>
		[Obsolete]
		public static void SendLog(string code, string tag1, Dictionary<string, object> body, Action<NZResult> callback)
		{
			SendLog(code, tag1, "", body, callback);
		}

		/// <summary>
		/// SendLog를 호출하고 결과를 콜백 함수로 처리합니다.
		/// </summary>
		/// <param name="code"> 전송할 로그에 대한 코드 </param>
		/// <param name="tag1"> 요청에 필요한 갬창(id, 이름 등)</param>
		/// <param name="tag2"> 요청에 필요한 갬창(id, 이름 등)</param>
		/// <param name="body"> 전송할 로그에 필요한 정보를 나타내는 Dictionary </param>
		/// <param name="callback"> 처리될 결과를 처리할 콜백 함수 </param>
		[Obsolete]
		public static void SendLog(string code, string tag1, string tag2, Dictionary<string, object>
								   body, Action<NZResult> callback)
		{
			// Hands the blocking four-argument overload and callback to Async.RunAsync, so the
			// NZResult reaches the caller only through callback.
			Async.RunAsync(() => SendLog(code, tag1, tag2, body), callback);
		}

		#endregion SendLog

		#region SendActionLog/SendNetworkLog

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.ACTION, NZEV.Tag.USER_ACTION, category, action, level, label, valueStr, valueNo) 와 동일한 동작입니다.
		/// 최대한 호출부에서 nil을 넣지 않고 추상화된 기본 객체를 전송하여야 합니다.
		/// </summary>
		/// <param name="category">이벤트 카테고리</param>
		/// <param name="action">액션 카테고리</param>
		/// <param name="grade">강(합사)도 정도, 강도 단계, Strong 등, nil이 아닌경우 String</param>
		/// <param name="label">레이블, nil이 아닌경우 String</param>
		/// <param name="valueStr">값1, nil이 아닌경우 String</param>
		/// <param name="valueNo">값2, nil이 아닌경우 Int</param>
		[Obsolete]   // SDK 버전 변경으로 NZLogBucket.WriteActionLog 메소드 혹은 ValrinorExtension의 SendActionLog를 사용합니다.
		public static void SendActionLog(
			string category,
			string action,
			string grade = null,
			string label = null,
			string valueStr = null,
			long? valueNo = null,
			Action<NZResult> callback = null)
		{
			// The returned Future is dropped, so the result reaches the caller only through
			// callback. With the default null callback it is not seen at all.
			_SendActionLog(category, action, grade, label, valueStr, valueNo, callback);
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.ACTION, NZEV.Tag.USER_ACTION, category, action, level, label, valueStr, valueNo) 와 동일한 동작입니다.
		/// 최대한 호출부에서 nil을 넣지 않고 추상화된 기본 객체를 전송하여야 합니다.
		/// </summary>
		/// <param name="category">이벤트 카테고리</param>
		/// <param name="action">액션 카테고리</param>
		/// <param name="grade">강(합사)도 정도, 강도 단계, Strong 등, nil이 아닌경우 String</param>
		/// <param name="label">레이블, nil이 아닌경우 String</param>
		/// <param name="valueStr">값1, nil이 아닌경우 String</param>
		/// <param name="valueNo">값2, nil이 아닌경우 Int</param>
		[Obsolete]   // SDK 버전 변경으로 NZLogBucket.WriteActionLog 메소드 혹은 ValrinorExtension의 SendActionLog를 사용합니다.
		public static NZResult SendActionLog(
			string category,
			string action,
			string grade = null,
			string label = null,
			string valueStr = null,
			long? valueNo = null)
		{
			// Passes no callback and waits in Acquire, returning the NZResult directly. The two
			// SendActionLog overloads differ only in this.
			return _SendActionLog(category, action, grade, label, valueStr, valueNo, null).Acquire();
		}

		[Obsolete]
		private static Future<NZResult> _SendActionLog(string category,
			string action,
			string grade,
			string label,
			string valueStr,
			long? valueNo,
			Action<NZResult> callback)
		{
			using (new Logger())
			{
				// Every key is sent even when its argument is null, so omitted optional fields
				// arrive as explicit nulls. A null valueNo boxes to null; otherwise it arrives as
				// a long.
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.sendActionLog", () =>
									 new Dictionary<string, object>
										 {
											 { "category", category },
											 { "action", action },
											 { "grade", grade },
											 { "label", label },
											 { "valueStr", valueStr },
											 { "valueNo", valueNo }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.NETWORK, NZEV.Tag.NETWORK, category, null, level, label, valueStr, valueNo) 와 동일한 동작입니다.
		/// 최대한 호출부에서 nil을 넣지 않고 추상화된 기본 객체를 전송하여야 합니다.
		/// </summary>
		/// <param name="category">이벤트 카테고리</param>
		/// <param name="grade">강(합사)도 정도, 강도 단계, Strong 등, nil이 아닌경우 String</param>
		/// <param name="label">레이블, nil이 아닌경우 String</param>
		/// <param name="valueStr">값1, nil이 아닌경우 String</param>
		/// <param name="valueNo">값2, nil이 아닌경우 Int</param>
		[Obsolete]   // SDK 버전 변경으로 NZLogBucket.WriteNetworkLog 메소드 혹은 ValrinorExtension의 SendNetworkLog를 사용합니다.
		public static void SendNetworkLog(
			string category,
			string grade = null,
			string label = null,
			string valueStr = null,
			long? valueNo = null,
			Action<NZResult> callback = null)
		{
			_SendNetworkLog(category, grade, label, valueStr, valueNo, callback);
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.NETWORK, NZEV.Tag.NETWORK, category, null, level, label, valueStr, valueNo) 와 동일한 동작입니다.
		/// 최대한 호출부에서 nil을 넣지 않고 추상화된 기본 객체를 전송하여야 합니다.
		/// </summary>
		/// <param name="category">이벤트 카테고리</param>
		/// <param name="grade">강(합사)도 정도, 강도 단계, Strong 등, nil이 아닌경우 String</param>
		/// <param name="label">레이블, nil이 아닌경우 String</param>
		/// <param name="valueStr">값1, nil이 아닌경우 String</param>
		/// <param name="valueNo">값2, nil이 아닌경우 Int</param>
		[Obsolete]   // SDK 버전 변경으로 NZLogBucket.WriteNetworkLog 메소드 혹은 ValrinorExtension의 SendNetworkLog를 사용합니다.
		public static NZResult SendNetworkLog(
			string category,
			string grade = null,
			string label = null,
			string valueStr = null,
			long? valueNo = null)
		{
			return _SendNetworkLog(category, grade, label, valueStr, valueNo, null).Acquire();
		}

		[Obsolete]
		private static Future<NZResult> _SendNetworkLog(string category,
			string grade,
			string label,
			string valueStr,
			long? valueNo,
			Action<NZResult> callback)
		{
			using (new Logger())
			{
				// Same payload as _SendActionLog without the action key. Null optional fields are
				// still sent as explicit nulls.
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.sendNetworkLog", () =>
									 new Dictionary<string, object>
										 {
											 { "category", category },
											 { "grade", grade },
											 { "label", label },
											 { "valueStr", valueStr },
											 { "valueNo", valueNo }
										 }, null, callback);
			}
		}

		#endregion SendActionLog/SendNetworkLog

		#region WriteLog

		/// <summary>
		/// Each Write*Log helper wraps logBody under the single key logBody, and the helpers differ
		/// only in the endpoint. logBody is passed on here without checks, so a null body is sent
		/// as a null value.
		/// </summary>
		private static Future<NZResult> _WriteActionLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.writeActionLog", () =>
					new Dictionary<string, object>
						{
							{ "logBody", logBody }
						}, null, callback);
			}
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.USER_ACTION, NZEV.Tag.USER_ACTION, logBody) 와 동일한 동작입니다.
		/// </summary>
		/// <param name="logBody">로그 요청 상세 Dictionary</param>
		public static void WriteActionLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			// Returns as soon as the request is issued. The Future is dropped, and the outcome
			// arrives only through callback.
			_WriteActionLog(logBody, callback);
		}

		public static void WriteActionLog(Dictionary<string, object> logBody)
		{
			// The blocking overloads call Async.EnsureWorkerThread before waiting in Acquire,
			// while the callback overloads skip this check. The same pair pattern holds for every
			// write, latency and accumulate method below.
			Async.EnsureWorkerThread();
			_WriteActionLog(logBody, null).Acquire();
		}

		private static Future<NZResult> _WriteNetworkLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.writeNetworkLog", () =>
									 new Dictionary<string, object>
										 {
											 { "logBody", logBody }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.NETWORK, NZEV.Tag.NETWORK, logBody) 와 동일한 동작입니다.
		/// </summary>
		/// <param name="logBody">로그 요청 상세 Dictionary</param>
		public static void WriteNetworkLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			_WriteNetworkLog(logBody, callback);
		}

		public static void WriteNetworkLog(Dictionary<string, object> logBody)
		{
			Async.EnsureWorkerThread();
			_WriteNetworkLog(logBody, null).Acquire();
		}

		private static Future<NZResult> _WriteRoundLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.writeRoundLog", () =>
									 new Dictionary<string, object>
										 {
											 { "logBody", logBody }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.ROUND_LOG, NZEV.Tag.ROUND, logBody) 와 동일한 동작입니다.
		/// </summary>
		/// <param name="logBody">로그 요청 상세 Dictionary</param>
		public static void WriteRoundLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			_WriteRoundLog(logBody, callback);
		}

		public static void WriteRoundLog(Dictionary<string, object> logBody)
		{
			Async.EnsureWorkerThread();
			_WriteRoundLog(logBody, null).Acquire();
		}

		private static Future<NZResult> _WriteItemLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.writeItemLog", () =>
									 new Dictionary<string, object>
										 {
											 { "logBody", logBody }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.ITEM_LOG, NZEV.Tag.PRODUCT, logBody) 와 동일한 동작입니다.
		/// </summary>
		/// <param name="logBody">로그 요청 상세 Dictionary</param>
		public static void WriteItemLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			_WriteItemLog(logBody, callback);
		}

		public static void WriteItemLog(Dictionary<string, object> logBody)
		{
			Async.EnsureWorkerThread();
			_WriteItemLog(logBody, null).Acquire();
		}

		private static Future<NZResult> _WriteResourceLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.writeResourceLog", () =>
									 new Dictionary<string, object>
										 {
											 { "logBody", logBody }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 정의된 로그코드에 정의된 항목을 전송하는 로그를 전송합니다.
		/// C# NZLogBucket.SendLog(NZEV.Code.RESOURCE_LOG, NZEV.Tag.RESOURCE, logBody) 와 동일한 동작입니다.
		/// </summary>
		/// <param name="logBody">로그 요청 상세 Dictionary</param>
		public static void WriteResourceLog(Dictionary<string, object> logBody, Action<NZResult> callback)
		{
			_WriteResourceLog(logBody, callback);
		}

		public static void WriteResourceLog(Dictionary<string, object> logBody)
		{
			Async.EnsureWorkerThread();
			_WriteResourceLog(logBody, null).Acquire();
		}

		internal static void WriteBasicLog(string code, string tag1, string tag2, Dictionary<string, object> body)
		{
		}

		#endregion WriteLog

		#region extension

		/// <summary>
		/// _StopLatencyCheck sends the same three keys, category, action and label; only the
		/// endpoint differs.
		/// </summary>
		private static Future<NZResult> _StartLatencyCheck(string category,
			string action,
			string label,
			Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.startLatencyCheck", () =>
									 new Dictionary<string, object>
										 {
											 { "category", category },
											 { "action", action },
											 { "label", label }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 레이턴시 측정 시작 네이티브 트랜잭션 API
		/// C# NZLogBucket.SendLog(NZEV.Code.LATENCY, NZEV.Tag.LATENCY, category, action, label) 와 동일한 동작 
		//  네이티브에서 NZEV.Category 타입 Category, 기본적으로 NZEV.Action 타입 Action 쓰기를 권장
		/// </summary>
		/// <param name="category">네이티브에서 NZEV.Category 타입 Category, 기본적으로 NZEV.Action 타입 Action 쓰기를 권장</param>
		/// <param name="action">기본적으로 NZEV.Action 타입 Action 쓰기를 권장</param>
		/// <param name="label">NZEV.Label 되도록 enum 타입 사용, 상황에 따라 String 사용 가능</param>
		public static void StartLatencyCheck(string category,
			string action,
			string label,
			Action<NZResult> callback)
		{
			_StartLatencyCheck(category, action, label, callback);
		}

		public static void StartLatencyCheck(string category,
			string action,
			string label)
		{
			Async.EnsureWorkerThread();
			_StartLatencyCheck(category, action, label, null).Acquire();
		}

		private static Future<NZResult> _StopLatencyCheck(string category,
			string action,
			string label,
			Action<NZResult> callback)
		{
			using (new Logger())
			{
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.stopLatencyCheck", () =>
									 new Dictionary<string, object>
										 {
											 { "category", category },
											 { "action", action },
											 { "label", label }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 레이턴시 측정 마침 네이티브 트랜잭션 API
		/// C# NZLogBucket.SendLog(NZEV.Code.LATENCY, NZEV.Tag.LATENCY, category, action, label) 와 동일한 동작 
		//  네이티브에서 NZEV.Category 타입 Category, 기본적으로 NZEV.Action 타입 Action 쓰기를 권장
		/// </summary>
		/// <param name="category">네이티브에서 NZEV.Category 타입 Category, 기본적으로 NZEV.Action 타입 Action 쓰기를 권장</param>
		/// <param name="action">기본적으로 NZEV.Action 타입 Action 쓰기를 권장</param>
		/// <param name="label">NZEV.Label 되도록 enum 타입 사용, 상황에 따라 String 사용 가능</param>
		public static void StopLatencyCheck(string category,
			string action,
			string label,
			Action<NZResult> callback)
		{
			_StopLatencyCheck(category, action, label, callback);
		}

		public static void StopLatencyCheck(string category,
			string action,
			string label)
		{
			Async.EnsureWorkerThread();
			_StopLatencyCheck(category, action, label, null).Acquire();
		}

		private static Future<NZResult> _AccumulateValue(string category,
			string action,
			string label,
			long value,
			Action<NZResult> callback)
		{
			using (new Logger())
			{
				// value is a non-nullable long, so unlike valueNo it is always sent as a number,
				// zero included.
				return InterfaceBroker.RequestAsync("Valrinor://LogBucket.accumulateValue", () =>
									 new Dictionary<string, object>
										 {
											 { "category", category },
											 { "action", action },
											 { "label", label },
											 { "value", value }
										 }, null, callback);
			}
		}

		/// <summary>
		/// 값 누적 호출 네이티브 트랜잭션 API
		/// C# NZLogBucket.SendLog(NZEV.Code.ACCUM_CLICK, NZEV.Tag.LABEL_COUNT, category, action, label, value) 와 동일한 동작
		/// 네이티브에서 NZEV.Category 타입 Category, 기본적으로 NZEV.Action 타입 Action 쓰기를 권장
		/// </summary>
		/// <param name="category">네이티브에서 NZEV.Category 타입 Category, 기본적으로 NZEV.Action 타입 Action 쓰기를 권장</param>
		/// <param name="action">기본적으로 NZEV.Action 타입 Action 쓰기를 권장</param>
		/// <param name="label">NZEV.Label 되도록 enum 타입 사용, 상황에 따라 String 사용 가능</param>
		/// <param name="value">누적할 숫자</param>
		public static void AccumulateValue(string category,
			string action,
			string label,
			long value,
			Action<NZResult> callback)
		{
			_AccumulateValue(category, action, label, value, callback);
		}

		public static void AccumulateValue(string category,
			string action,
			string label,
			long value)
		{
			Async.EnsureWorkerThread();
			_AccumulateValue(category, action, label, value, null).Acquire();
		}

		#endregion extension

		#region NZPlayerGameData

		/// <summary>
		/// Each getter and setter is its own broker request, so nothing is cached, and reading two
		/// properties means two requests.
		/// </summary>
		public class NZPlayerGameData
		{
			/// <summary>
			/// 설정한 플레이어의 게임상 레벨을 정수형으로 가져오거나 설정합니다.
			/// </summary>
			public int level
			{
				get
				{
					// The get request sends no body. Convert.ToInt32 turns a null level into 0,
					// rounds a fractional value to the nearest int, and throws OverflowException
					// outside int range. A missing level key throws KeyNotFoundException.
					return InterfaceBroker.Request<int>("Valrinor://PlayerGameData.getLevel", () => null, (code, description, content) =>
						{
							return Convert.ToInt32(content["level"]);
						}).Acquire().content;
				}
                set
                {
                    // Sends the value under the same level key the getter reads back.
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setLevel", () =>
                                            new Dictionary<string, object>
                        {
                            { "level", value }
                        });
                }
            }

			/// <summary>
			/// 설정한 플레이어의 게임상 등급을 정수형으로 가져오거나 설정합니다.
			/// </summary>
			public int grade
			{
				// Follows the same conversion rules as level: a null grade gives 0, and values
				// outside int range throw.
				get { return InterfaceBroker.Request<int>("Valrinor://PlayerGameData.getGrade", () => null, (code, description, content) => Convert.ToInt32(content["grade"])).Acquire().content; }
                set
                {
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setGrade", () =>
                                            new Dictionary<string, object>
                        {
                            { "grade", value }
                        });
                }
            }

			/// <summary>
			/// 설정한 플레이어가 속한 시작코호트 문자열을 가져오거나 설정합니다.
			/// </summary>
			public string cohort1
			{
				// All five cohort properties read and write the same key, cohort; only the
				// endpoint name tells them apart. The cast yields null for a null value and throws
				// InvalidCastException for a value that is not a string.
				get { return InterfaceBroker.Request<string>("Valrinor://PlayerGameData.getCohort1", () => null, (code, description, content) => (string)content["cohort"]).Acquire().content; }
                set
                {
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setCohort1", () =>
                                            new Dictionary<string, object>
                        {
                            { "cohort", value }
                        });
                }
            }

			/// <summary>
			/// 설정한 플레이어가 속한 진행코호트 문자열을 가져오거나 설정합니다.
			/// </summary>
			public string cohort2
			{
				get { return InterfaceBroker.Request<string>("Valrinor://PlayerGameData.getCohort2", () => null, (code, description, content) => (string)content["cohort"]).Acquire().content; }
                set
                {
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setCohort2", () =>
                                            new Dictionary<string, object>
                        {
                            { "cohort", value }
                        });
                }
            }

			/// <summary>
			/// 설정한 플레이어가 속한 과금코호트 문자열을 가져오거나 설정합니다.
			/// </summary>
			public string cohort3
			{
				get { return InterfaceBroker.Request<string>("Valrinor://PlayerGameData.getCohort3", () => null, (code, description, content) => (string)content["cohort"]).Acquire().content; }
                set
                {
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setCohort3", () =>
                                            new Dictionary<string, object>
                        {
                            { "cohort", value }
                        });
                }
            }

			/// <summary>
			/// 설정한 플레이어가 속한 사용자정의 변수1을 가져오거나 설정합니다.
			/// </summary>
			public string cohort4
			{
				get { return InterfaceBroker.Request<string>("Valrinor://PlayerGameData.getCohort4", () => null, (code, description, content) => (string)content["cohort"]).Acquire().content; }
                set
                {
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setCohort4", () =>
                                            new Dictionary<string, object>
                        {
                            { "cohort", value }
                        });
                }
            }

			/// <summary>
			/// 설정한 플레이어가 속한 사용자정의 변수2를 가져오거나 설정합니다.
			/// </summary>
			public string cohort5
			{
				get { return InterfaceBroker.Request<string>("Valrinor://PlayerGameData.getCohort5", () => null, (code, description, content) => (string)content["cohort"]).Acquire().content; }
                set
                {
                    InterfaceBroker.Request("Valrinor://PlayerGameData.setCohort5", () =>
                                            new Dictionary<string, object>
                        {
                            { "cohort", value }
                        });
                }
            }
		}

		#endregion NZPlayerGameData
	}
}
