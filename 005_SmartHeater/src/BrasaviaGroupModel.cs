/*
 * Holds one heater group's state and converts it to and from the SDK's GroupModel. The converting
 * constructor sets defaults first, then copies the identity fields. UpdateFromModel and ToModel
 * move only the id, name and parent; temperatures, counts, modes and week program stay local.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms.Xaml;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	public class BrasaviaGroupModel : RepositoryModel
	{
        /// <summary>
        /// Sets no defaults, so Modes and SelectedWeekProgramId stay null here, unlike the
        /// converting constructor.
        /// </summary>
        public BrasaviaGroupModel()
        {
            
        }

        public BrasaviaGroupModel(GroupModel model)
        {
            // Defaults are set before the copy; a null model leaves them with GroupId 0.
            this.SelectedWeekProgramId = string.Empty;
            this.Modes = new List<HeaterMode>();
            this.TargetTemperature = 20D;
            if (model != null)
            {
                this.UpdateFromModel(model);
            }
        }


        /// <summary>
        /// Needs a non-null model; Id becomes GroupId's text, so 7 gives "7".
        /// </summary>
        public void UpdateFromModel(GroupModel model)
        {
            this.Id = model.GroupId.ToString();
            this.GroupId = model.GroupId;
            this.Name = model.GroupName;
            this.ParentId = model.ParentId;
        }

        public GroupModel ToModel()
        {
            return new GroupModel()
            {
                Id = GroupId.ToString(),
                GroupId = GroupId,
                GroupName = Name,
                ParentId = this.ParentId
            };
        }

        public int GroupId { get; set; }
        public string Name { get; set; }
        public int? ParentId { get; set; }
        public DateTime? LastUpdated { get; set; }
        public double? AverageTemperature { get; set; }
        public double TargetTemperature { get; set; }
        public string SelectedWeekProgramId { get; set; }
        public string SelectedWeekProgramName { get; set; }
        public int NumberOfHeaters { get; set; }
        public int NumberOfRooms { get; set; }
        

        public IEnumerable<HeaterMode> Modes
        {
            get;
            set;
        }

        public string ZoneId { get; set; }
    }
}
