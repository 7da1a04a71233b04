/*
 * Waits by real time, unaffected by Time.timeScale, checking once per frame.
 */
using System.Collections;
using UnityEngine;

namespace Zennetix.Toolbox.Utils
{
	public static class CoroutineHelper
	{
		public static IEnumerator UnscaledWaitForSeconds(float time)
		{
			var start = Time.realtimeSinceStartup;

			// Zero or less ends without yielding.
			while (Time.realtimeSinceStartup < start + time)
			{
				yield return null;
			}
		}
	}
}
