/*
 * Marker attribute, placed in these models on properties such as InterfaceId and UserDeviceId.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class IndexedAttribute : Attribute
	{
		public IndexedAttribute ()
		{
		}
	}
}
