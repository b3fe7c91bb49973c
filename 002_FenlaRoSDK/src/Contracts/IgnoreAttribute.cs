/*
 * Marker attribute with no data and default usage, so it can go on any target.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class IgnoreAttribute : Attribute
	{
		public IgnoreAttribute ()
		{
		}
	}
}
