/*
 * Model pairing one parent BaseInfoModel with its children and a flag saying whether the parent
 * may be edited. Each property is kept in the BaseModel value store through GetValue and SetValue.
 */
using System.Collections.Generic;
using NControl.Mvvm;

namespace SmartHeater
{
	public class GroupEditModel : BaseModel
	{
		/// <summary>
		/// CanEditParent is true when the caller omits it.
		/// </summary>
		public GroupEditModel(BaseInfoModel parent, IEnumerable<BaseInfoModel> children, bool canEditParent = true)
		{
			Parent = parent;
			Children = children;
			CanEditParent = canEditParent;
		}

		public BaseInfoModel Parent
		{
			get
			{
				return GetValue<BaseInfoModel>();
			}
			set
			{
				SetValue(value);
			}
		}

		public IEnumerable<BaseInfoModel> Children
		{
			get
			{
				return GetValue<IEnumerable<BaseInfoModel>>();
			}
			set
			{
				SetValue(value);
			}
		}

		public bool CanEditParent
		{
			get
			{
				return GetValue<bool>();
			}
			set
			{
				SetValue(value);
			}
		}
	}
}
