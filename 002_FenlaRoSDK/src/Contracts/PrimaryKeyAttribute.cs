/*
 * Marker attribute; RepositoryModel places it on Id, the key that every model inherits.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class PrimaryKeyAttribute : Attribute
	{
		public PrimaryKeyAttribute ()
		{
		}
	}
}
