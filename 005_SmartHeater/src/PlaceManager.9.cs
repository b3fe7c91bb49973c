using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using FenlaRo.SDK.Contracts;

namespace SmartHeater
{
	public sealed partial class PlaceManager
	{
		/// <summary>
		/// Rebuilds this group's totals from its heaters and direct subgroups, saves it, then
		/// recurses up through ParentId until a group has none. A null id does nothing, and errors
		/// are logged, not thrown.
		/// </summary>
		public async Task RequestUpdateCalculations(int? groupId)
		{
			try
			{
				if (groupId.HasValue)
				{
					// Find the group to update
					BrasaviaGroupModel groupToUpdate = await _groupRepository.GetItemByIdAsync(groupId.ToString());
					if (groupToUpdate != null)
					{
						// Set it's values to 0
						double averageRoomTemp = 0, averageRoomTempCount = 0;
						DateTime LastUpdated = DateTime.MinValue;
						List<string> weekPrograms = new List<string>();
						List<double?> selectedRoomtemperatures = new List<double?>();

						// Get the heaters from the specified group
						IEnumerable<HeaterModel> heaters = await GetHeatersAsync(groupId.GetValueOrDefault());

						// Get all the subgroups as well
						IEnumerable<BrasaviaGroupModel> brasaviaGroups = await GetBrasaviaGroupsAsync(groupId.GetValueOrDefault());

						int numberOfHeaters = 0;
						int numberOfRooms = 0;
						try
						{
							// Set the number of heaters to the count of heaters in the specified group...
							numberOfHeaters = heaters.Count();

							// Set the number of Rooms to the count of Subgroups in specified group..
							numberOfRooms = brasaviaGroups.Count();
						}
						catch (Exception ex)
						{
							// If counting fails, both counts stay 0 but the update still runs.
							Logging.Log(LogLevel.Exception, this, () => $"RequestUpdateCalculations - Could not Update Group Async: {ex}");
						}

						// Calculate Total representative temperatures for heaters
						groupToUpdate.Modes = new List<HeaterMode>();
						int numberOfHeatersOff = 0;
						List<HeaterModel> heatersL = heaters.ToList();
						if (heatersL != null)
						{
							foreach (var heater in heatersL)
							{
								// Missing readings are skipped so they don't pull the average
								// toward zero.
								if (!heater.CurrentTemperature.IsMinOrNull())
								{
									averageRoomTemp += heater.CurrentTemperature.GetValueOrDefault();
									averageRoomTempCount++;
								}

								if (heater.LastUpdate > LastUpdated)
								{
									LastUpdated = heater.LastUpdate;
								}

								if (heater.Mode == HeaterMode.Off)
								{
									numberOfHeatersOff++;
								}

								// Heater modes are added once each, and only if they are in
								// EvaluatedStates.
								if (!groupToUpdate.Modes.Contains(heater.Mode))
								{
									if (EvaluatedStates.Contains(heater.Mode))
										((groupToUpdate.Modes as List<HeaterMode>)).Add(heater.Mode);
								}

								if (!string.IsNullOrEmpty(heater.CurrentWeekProgramName))
								{
									if (!weekPrograms.Contains(heater.CurrentWeekProgramName))
										weekPrograms.Add(heater.CurrentWeekProgramName);
								}

								if (!selectedRoomtemperatures.Contains(heater.TargetTemperature))
								{
									if (EvaluatedStates.Contains(heater.Mode))
										selectedRoomtemperatures.Add(heater.TargetTemperature);
								}
							}
						}

						// If all heaters in the group are off, use for state-indicator
						if ((heatersL != null) && (heatersL.Count > 0))
						{
							// When every heater is off, Modes becomes just [Off], even though
							// subgroup modes may be added below.
							if (heatersL.Count == numberOfHeatersOff)
							{
								((groupToUpdate.Modes as List<HeaterMode>)).Clear();
								((groupToUpdate.Modes as List<HeaterMode>)).Add(HeaterMode.Off);
							}
						}

						// Calculate Total representative temperatures for groups
						foreach (var group in brasaviaGroups.ToList())
						{
							// Heater totals add up through nested subgroups, while NumberOfRooms
							// counts only direct subgroups.
							numberOfHeaters += group.NumberOfHeaters;
							if (!group.AverageTemperature.IsMinOrNull())
							{
								// Each subgroup counts as one reading whatever its size. Heaters
								// 20 and 22 plus a subgroup averaging 18 give (20+22+18)/3 = 20.
								averageRoomTempCount++;
								averageRoomTemp += group.AverageTemperature.GetValueOrDefault();
							}
							
							if (group.LastUpdated > LastUpdated) LastUpdated = group.LastUpdated.GetValueOrDefault();

							if (!string.IsNullOrEmpty(group.SelectedWeekProgramName))
							{
								if (!weekPrograms.Contains(group.SelectedWeekProgramName))
									weekPrograms.Add(group.SelectedWeekProgramName);
							}

							if (!selectedRoomtemperatures.Contains(group.TargetTemperature))
							{
								selectedRoomtemperatures.Add(group.TargetTemperature);
							}

							// Subgroup modes are copied without the EvaluatedStates filter.
							foreach (var mode in group.Modes)
							{
								if (!groupToUpdate.Modes.Contains(mode))
								{
									((groupToUpdate.Modes as List<HeaterMode>)).Add(mode);
								}
							}
						}

						// With two or more distinct programs, the previous name is kept.
						if (weekPrograms.Count == 1)
							groupToUpdate.SelectedWeekProgramName = weekPrograms.First();
						else if (weekPrograms.Count == 0)
							groupToUpdate.SelectedWeekProgramName = string.Empty;

						double selectedRoomTemperatureSum = 0;
						int selectedRoomClockCount = 0;
						double selectedRoomClockSum = 0;
						int selectedRoomClockOffCount = 0;
						double selectedRoomOffSum = 0;
						int numberStandardCount = 0;

						// Target priority: active heaters on the group's program, then active
						// heaters on another program, then any heater that is neither waiting nor
						// off. Subgroup targets never count.
						foreach (var heater in heatersL)
						{
							// If heater is in state "ACTIVE"...
							if (heater.Mode == HeaterMode.Active)
							{
								// If heater has the same program as the group and is in state active
								if (groupToUpdate.SelectedWeekProgramId.StartsWith(heater.CurrentWeekProgramId))
								{
									// This is a prefix match; the group's program id only has to
									// begin with the heater's.
									Logging.Log(LogLevel.Info, this, () => $"Heater {heater.Name} is ACTIVE and has the same program ({heater.CurrentWeekProgramId}) as Parent.");

									selectedRoomClockCount++;
									selectedRoomClockSum += (double)heater.TargetTemperature;
								}
								// If heater does not have same program and is in state active...
								else if ((heater.CurrentWeekProgramId != null) && (!heater.CurrentWeekProgramId.Equals("")))
								{
									Logging.Log(LogLevel.Info, this, () => $"Heater {heater.Name} is ACTIVE and DOES NOT have the same program ({heater.CurrentWeekProgramId}) as Parent.");

									selectedRoomClockOffCount++;
									selectedRoomOffSum += (double)heater.TargetTemperature;
								}
							}

							// If not in state "waiting" or "off"
							if (heater.Mode != HeaterMode.Waiting && heater.Mode != HeaterMode.Off)
							{
								Logging.Log(LogLevel.Info, this, () => $"Heater {heater.Name} is NOT WAITING and NOT OFF.");

								selectedRoomTemperatureSum += (double)heater.TargetTemperature;
								numberStandardCount++;
							}
						}

						if (selectedRoomClockCount > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomClockSum / selectedRoomClockCount;
						}
						else if (selectedRoomClockOffCount > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomOffSum / selectedRoomClockOffCount;
						}
						else if (numberStandardCount > 0)
						{
							groupToUpdate.TargetTemperature = selectedRoomTemperatureSum / numberStandardCount;
						}
						else if (heatersL.Count > 0)
						{
							// Reached only when every heater is waiting or off, so the sum is 0
							// and the target becomes 0. With no heaters, the target is left
							// unchanged.
							groupToUpdate.TargetTemperature = selectedRoomTemperatureSum / heatersL.Count;
						}

						// Update the rest of the values
						groupToUpdate.NumberOfHeaters = numberOfHeaters;
						groupToUpdate.NumberOfRooms = numberOfRooms;
						// Stays DateTime.MinValue when nothing reported an update.
						groupToUpdate.LastUpdated = LastUpdated;

						// Calculate the average Temperature of all the heaters and subgroups in this group
						if (averageRoomTempCount > 0)
						{
							groupToUpdate.AverageTemperature = averageRoomTemp / averageRoomTempCount;
						}
						else groupToUpdate.AverageTemperature = null;

						// Save the Group
						await _groupRepository.UpdateAsync(groupToUpdate);

						// Recalculate the parentgroup
						await this.RequestUpdateCalculations(groupToUpdate.ParentId);

						//Now, Update the group so the Server listens
						this.SendGroupUpdate(groupToUpdate);

						groupToUpdate = null;
						weekPrograms = null;
						selectedRoomtemperatures = null;
						heaters = null;
					}
				}
			}
			catch (Exception e)
			{
				// A failure before the save leaves the group, its parent and the server unchanged.
				Logging.Log(LogLevel.Exception, this,
					() => $"{e.Message}{Environment.NewLine}{e.InnerException?.Message}");
			}
		}
	}
}
