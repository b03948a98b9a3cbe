using System;
using NortaZo.TC.BACGlobals;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage
{
    /// <summary>
    /// Contains data stored in a Stage_Object_Properties object
    /// </summary>
    public partial class BACStageObjectProperty : IComparable
    {
        // Consts
        /// <summary> Constant used to represent an invalid unsigned int </summary>
        public const uint INVALIDUINT = 1000000000u;
        /// <summary>BACnet Property Id for the object property</summary> 
        protected BACstac_Property_ID m_PropertyId;
        /// <summary>BACnet Property Datatype for the object property</summary>
        protected object m_DataType;
        /// <summary>BACnet Property value for the object property</summary>
        protected object m_PropertyValue;
        /// <summary>Tordavex Property Id for the object property</summary>
        protected object m_TORDAVEXPropertyId;
        /// <summary>Sequence number of the object property</summary>
        protected int m_SequenceNumber;
        /// <summary>Value number of the object property</summary>
        protected int m_ValueSequenceNumber;
        /// <summary>Loop number of the object property</summary>
        protected int m_LoopSequenceNumber;
        /// <summary>Trend number of the object property</summary>
        protected int m_TrendSequenceNumber;
        /// <summary>Name of the object property</summary>
        protected string m_PropertyName;
        /// <summary>Data value of the Object property</summary>
        protected string m_DataValue;
    }
}
