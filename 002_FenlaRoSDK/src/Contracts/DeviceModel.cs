/*
 * Holds one device's record as a RepositoryModel, copied field by field from a DeviceCarrier, plus
 * a DefaultPropertyName and an optional GroupId. The carrier constructor fills the copied fields
 * through UpdateFromModel and then sets DefaultPropertyName. Equals, GetHashCode and the == and !=
 * operators all rest on the one member comparison inside ==.
 */
using System;

namespace FenlaRo.SDK.Contracts
{
    public class DeviceModel : RepositoryModel 
    {

        public DeviceModel ()
        {
        }

        public DeviceModel (DeviceCarrier device, String defaultPropertyName)
        {
            // A null device leaves every copied field at its default, but DefaultPropertyName is
            // still set.
            if (device != null) {
                this.UpdateFromModel (device);
            }
            this.DefaultPropertyName = defaultPropertyName;
        }

        /// <summary>
        /// The device must not be null. GroupId and DefaultPropertyName are left untouched, so they
        /// survive a refresh.
        /// </summary>
        public void UpdateFromModel (DeviceCarrier device)
        {
            // Id is derived from UserDeviceId, so 42 becomes "42" and the two keys stay in step
            // after each update.
            this.Id = device.UserDeviceId.ToString();
            this.DeviceUID = device.DeviceUID;
            this.UserDeviceId = device.UserDeviceId;
            this.ProductKey = device.ProductKey;
            this.UserId = device.UserId;
            this.Name = device.Name;
            this.Token = device.Token;
            this.LastUpdate = device.LastUpdate;
            this.State = device.State;
        }

        public String DeviceUID { get; set; }

        public Int32 UserDeviceId { get; set; }

        public String ProductKey { get; set; }

        public String UserId { get; set; }

        public String Name { get; set; }

        public String Token { get; set; }

        public String DefaultPropertyName { get; set; }

        public DateTime? LastUpdate { get; set; }

        public DeviceState State { get; set; }

        public Int32? GroupId { get; set; }

        public override bool Equals (object obj)
        {
            DeviceModel other = obj as DeviceModel;

            if (other == null) {
                return false;
            }

            // Delegating to == keeps Equals and the operator in agreement.
            return other == this;
        }

        public override int GetHashCode ()
        {
            // UserDeviceId is one of the members == compares, so models that compare equal always
            // get the same hash.
            return this.UserDeviceId;
        }

        public static bool operator == (DeviceModel first, DeviceModel second)
        {
            // The object casts force a reference check instead of calling this operator again. The
            // same instance, or two nulls, counts as equal.
            if ((object)first == (object)second) {
                return (true);
            }

            if (((object)first == null) || ((object)second == null)) {
                return (false);
            }

            // Compare the data contract members.
            if ((first.DeviceUID == second.DeviceUID) &&
                (first.Id == second.Id) &&
                (first.LastUpdate == second.LastUpdate) &&
                (first.Name == second.Name) &&
                (first.ProductKey == second.ProductKey) &&
                (first.Token == second.Token) &&
                (first.UserDeviceId == second.UserDeviceId) &&
                (first.UserId == second.UserId)) {
                // Models that differ only in State, GroupId or DefaultPropertyName still count as
                // equal.
                return (true);
            }

            return (false);
        }

        public static bool operator != (DeviceModel first, DeviceModel second)
        {
            return !(first == second);
        }

        public override String ToString ()
        {
            // The placeholder numbers follow the argument order, so Name, argument 4, prints
            // first. GroupId and State are not printed.
            return String.Format ("[DeviceModel:  Name={4}, DeviceUID={0}, UserDeviceId={1}, ProductKey={2}, UserId={3}, Token={5}, DefaultPropertyName={6}, LastUpdate={7}]", 
                this.DeviceUID, 
                this.UserDeviceId,
                this.ProductKey,
                this.UserId,
                this.Name,
                this.Token,
                this.DefaultPropertyName,
                this.LastUpdate);
        }
    }
}
