/*
 * Contracts shared by stored objects: reading a property's entry from an object, reporting a long
 * job's progress and cancellation, and carrying the properties that changed.
 */
using System;
using System.Collections.Generic;

namespace NortaZo.TC.Globals
{
    public interface IKMCSystemObject
    {
        bool GetPropertyValue(ValueType propertyID, out TORDAVEXPropertyEntry propertyValue, out string errorMessage);
    }

    public interface IKMCSystemObjectGroup
    {
    }

    public interface IKMCControlBASICProgram
    {
    }

    public interface IConfigurationForm
    {
    }

    public interface ITabularConfigForm
    {
    }

    /// <summary>
    /// Tells a long job's progress to whoever runs it, and whether the user canceled it.
    /// </summary>
    public interface IProgressIndicator
    {
        bool Canceled { get; }

        void Step(int steps, string message);
    }

    [Serializable]
    public delegate void PropertiesChangedEventHandler(object sender, PropertiesChangedEventArgs e);

    public class PropertiesChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The dictionary is kept by reference, not copied, so later changes to it show through
        /// Properties.
        /// </summary>
        public PropertiesChangedEventArgs(Dictionary<ValueType, TORDAVEXPropertyEntry> properties)
        {
            Properties = properties;
        }

        /// <summary>
        /// Keys are boxed, so an int key and an enum key with the same number are not equal and do
        /// not find each other.
        /// </summary>
        public Dictionary<ValueType, TORDAVEXPropertyEntry> Properties { get; }
    }

    public enum TORDAVEXBaudRate
    {
        NotYetSet = 0
    }
}
