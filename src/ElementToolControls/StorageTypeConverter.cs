/*
 * Lets a property grid offer the RapidStorageType values as the choices for a property.
 */
using System.ComponentModel;
using ABB.Robotics.RobotStudio.Stations;

namespace ValleTia.ElementToolControls
{
    /// <summary>Offers the RAPID storage types.</summary>
    public class StorageTypeConverter : EnumConverter
    {
        /// <summary>
        /// The base EnumConverter lists and converts the values of the enum type passed to it.
        /// </summary>
        public StorageTypeConverter() : base(typeof(RapidStorageType)) { }
    }
}
