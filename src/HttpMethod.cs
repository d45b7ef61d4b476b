using System;

namespace SocialKit.LightRest
{
	/// <summary>
	/// Enum HTTP method definition
	/// </summary>
	public enum HttpMethod: int
	{
		/// <summary>
		/// Members are numbered from zero in this order, so reordering them changes their integer
		/// values.
		/// </summary>
		GET,
		POST,
		PUT,
		DELETE,
		HEAD,
		OPTIONS,
		TRACE,
		CONNECT
   }
}
