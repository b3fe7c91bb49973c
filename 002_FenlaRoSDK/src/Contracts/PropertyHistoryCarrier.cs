/*
 * Holder for one past property value, kept as a string with its timestamp; ToString formats both.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
	public class PropertyHistoryCarrier
	{
		public string Value { get; set; }

		public DateTime TimeStamp { get; set; }

		public override string ToString()
		{
			return string.Format("[PropertyHistoryCarrier: Value={0}, TimeStamp={1}]", Value, TimeStamp);
		}
	}
}
