/*
 * Fetches the review server address through an InterfaceBroker request and hands back the string
 * it returns.
 */
using Valrinor.SDK.Internal;

namespace Valrinor.SDK
{
	public class NZReview
	{
		/// <summary>
		/// 지니 Review 사이트에 대한 첨부용 URL 정보를 가져옵니다.
		/// </summary>
		public static string reviewServerAddress
		{
			get
			{
				return InterfaceBroker.Request<string>("Valrinor://Review.getReviewServerAddress",
					() => null,
					(code, description, contents) =>
					{
						// A non-success code, null contents or a missing key all yield null rather
						// than an exception.
						if(code == NZResult.NZResultCode.Success && contents !=null && contents.ContainsKey("reviewServerAddress"))
						{
							return(string) contents["reviewServerAddress"];
						}
						return null;
					}
					).Acquire().content;
			}
		}
	}
}
