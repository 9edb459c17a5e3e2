/*
 * Lists the kinds of failure a click on an ad can report.
 */
using UnityEngine;

namespace ChartboostSDK
{
	public enum CBClickError
	{
	    UriInvalid,
		UriUnrecognized,
		AgeGateFailure,
		Internal,
	}

}
