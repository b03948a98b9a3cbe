/*
 * These methods add string forms and an enum lookup to the KMD types. The instance and uint
 * ToMnemonic overloads forward to the enum version, device IDs print as their PANEL mnemonic, and
 * GetEnumType always throws, naming the property and object type.
 */
using System;

namespace NortaZo.TC.KMDGlobals
{
    public partial class KMDObjectID
    {
        public string ToMnemonic()
        {
            return ToMnemonic(ObjectType, ObjectInstance);
        }

        /// <summary>
        /// The uint is cast to the enum without a check, so an unknown type prints as its number.
        /// </summary>
        public static string ToMnemonic(uint objectType, uint objectInstance)
        {
            return ToMnemonic((KMDObjectType)objectType, objectInstance);
        }
    }

    public partial class KMDDeviceID
    {
        public override string ToString()
        {
            return Mnemonic;
        }
    }

    public static partial class KMDDeviceKnowledgeBase
    {
        /// <summary>The enumeration of an enumerated property: the points of KMD controllers keep numbers, none is enumerated.</summary>
        public static Type GetEnumType(KMDObjectType objectType, KMDPropertyID propertyID)
        {
            throw new ArgumentException("Property " + propertyID + " of KMD " + objectType + " points has no enumeration.");
        }
    }
}
