/*
 * Maps unit display strings to numeric engineering-unit codes, and splits a raw "name=value" line
 * into the property's name and value. getEngineering_Units runs a single if/else-if chain of
 * exact, case-sensitive string comparisons. It returns the matched BACstac_Engineering_Units
 * member cast to uint, or EU_NO_UNITS when nothing matches. getValue reads m_RawLine and writes
 * the Name property and m_Value, so m_RawLine must be set before it is called. getValue logs any
 * exception instead of rethrowing it, so a failed parse leaves earlier values in place.
 */
using System;
using NortaZo.TC.Globals;
using NortaZo.TC.BACGlobals;
using System.Diagnostics;

namespace NortaZo.TC.Storage
{
    public partial class BACStageObjectProperty : IComparable
    {
        /// <summary>
        /// Unparsed input in the form ITEM_NAME=VALUE; getValue only reads it. It starts empty, and
        /// an empty line gives IndexOf -1 and Length - 1 of -1, so both tests in getValue fail and
        /// nothing is assigned.
        /// </summary>
        protected string m_RawLine = String.Empty;
        /// <summary>
        /// Starts empty. getValue assigns the parsed name through the Name property, not to this
        /// field, so what happens to this field depends on that property.
        /// </summary>
        protected string m_Name = String.Empty;
        /// <summary>
        /// Text after the first '=' of m_RawLine, written directly by getValue; it keeps its
        /// previous content when the line ends in '=' or is empty.
        /// </summary>
        protected string m_Value = String.Empty;

        /// <summary>
        /// Every new instance starts with WritePropertyDefault; neither method here reads or writes
        /// it.
        /// </summary>
        protected PropertyWriteMode m_PropertyWriteMode = PropertyWriteMode.WritePropertyDefault;
        /// <summary>
        /// Every new instance starts as PropertyWritable; neither method here reads or writes it.
        /// </summary>
        protected PropertySupport m_PropertySupport = PropertySupport.PropertyWritable;
        /// <summary>
        /// Created at construction, so the field is non-null from the start even before any data
        /// value is assigned.
        /// </summary>
        protected BactStageDataValuePair m_BacStageDataValue = new BactStageDataValuePair();

        /// <summary>
        /// This function will convert the egineering unit string into the binary value under BAC stage format
        /// </summary>
        protected uint getEngineering_Units(string unitStr)
        {
            // Starting value and fallback: a string that matches no branch comes back as
            // EU_NO_UNITS, and so does null, because string == with a null operand just returns
            // false.
            var eng_units = BACstac_Engineering_Units.EU_NO_UNITS;

            // Select Display Unit from BAC program
            if (unitStr == "m²")
            {
                // Each test is an ordinal, case-sensitive comparison of the whole string, with no
                // trimming or prefix matching, so " m²" or "M²" falls through to the default. No
                // literal is tested twice in the chain, so the order of the branches does not
                // change any result.
                eng_units = BACstac_Engineering_Units.SQUARE_METERS;
            }
            else if (unitStr == "ft²")
            {
                eng_units = BACstac_Engineering_Units.SQUARE_FEET;
            }
            else if (unitStr == "in²")
            {
                eng_units = BACstac_Engineering_Units.SQUARE_INCHES;
            }
            else if (unitStr == "cm²")
            {
                eng_units = BACstac_Engineering_Units.SQUARE_CENTIMETERS;
            }
            else if (unitStr == "currency1")
            {
                // "currency1" through "currency10" are matched one literal at a time; "currency11"
                // or "Currency1" return the default.
                eng_units = BACstac_Engineering_Units.CURRENCY1;
            }
            else if (unitStr == "currency2")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY2;
            }
            else if (unitStr == "currency3")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY3;
            }
            else if (unitStr == "currency4")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY4;
            }
            else if (unitStr == "currency5")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY5;
            }
            else if (unitStr == "currency6")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY6;
            }
            else if (unitStr == "currency7")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY7;
            }
            else if (unitStr == "currency8")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY8;
            }
            else if (unitStr == "currency9")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY9;
            }
            else if (unitStr == "currency10")
            {
                eng_units = BACstac_Engineering_Units.CURRENCY10;
            }
            else if (unitStr == "mA")
            {
                // "mA" is the only milliampere spelling; the plain ampere branch needs the full
                // word "Amperes" with a capital A.
                eng_units = BACstac_Engineering_Units.MILLIAMPERES;
            }
            else if (unitStr == "Amperes")
            {
                eng_units = BACstac_Engineering_Units.AMPERES;
            }
            else if (unitStr == "amps/m")
            {
                eng_units = BACstac_Engineering_Units.AMPERES_PER_METER;
            }
            else if (unitStr == "amps/m2")
            {
                // Uses a plain 2, while the area units above use the superscript ² character;
                // these are different strings, so "amps/m²" is not recognised.
                eng_units = BACstac_Engineering_Units.AMPERES_PER_SQUARE_METER;
            }
            else if (unitStr == "amps-sq-m")
            {
                eng_units = BACstac_Engineering_Units.AMPERE_SQUARE_METERS;
            }
            else if (unitStr == "farads")
            {
                eng_units = BACstac_Engineering_Units.FARADS;
            }
            else if (unitStr == "henrys")
            {
                eng_units = BACstac_Engineering_Units.HENRYS;
            }
            else if (unitStr == "ohm-meters")
            {
                eng_units = BACstac_Engineering_Units.OHM_METERS;
            }
            else if (unitStr == "Ohms")
            {
                eng_units = BACstac_Engineering_Units.OHMS;
            }
            else if (unitStr == "MOhms")
            {
                // Case alone separates these: "MOhms" gives MEGAOHMS, "kOhms" gives KILOHMS and
                // "mOhms" gives MILLIOHMS; a lowercase "ohms" matches none and returns the
                // default.
                eng_units = BACstac_Engineering_Units.MEGAOHMS;
            }
            else if (unitStr == "kOhms")
            {
                eng_units = BACstac_Engineering_Units.KILOHMS;
            }
            else if (unitStr == "mOhms")
            {
                eng_units = BACstac_Engineering_Units.MILLIOHMS;
            }
            else if (unitStr == "siemens")
            {
                eng_units = BACstac_Engineering_Units.SIEMENS;
            }
            else if (unitStr == "siemens/m")
            {
                eng_units = BACstac_Engineering_Units.SIEMENS_PER_METER;
            }
            else if (unitStr == "teslas")
            {
                eng_units = BACstac_Engineering_Units.TESLAS;
            }
            else if (unitStr == "Volts")
            {
                eng_units = BACstac_Engineering_Units.VOLTS;
            }
            else if (unitStr == "MV")
            {
                // "MV" and "mV" differ only in case and map to MEGAVOLTS and MILLIVOLTS
                // respectively.
                eng_units = BACstac_Engineering_Units.MEGAVOLTS;
            }
            else if (unitStr == "kV")
            {
                eng_units = BACstac_Engineering_Units.KILOVOLTS;
            }
            else if (unitStr == "mV")
            {
                eng_units = BACstac_Engineering_Units.MILLIVOLTS;
            }
            else if (unitStr == "VA")
            {
                // The volt-ampere group is told apart by prefix and case: "VA", "kVA", "MVA",
                // "VAR", "kVAR" and "MVAR" each need an exact match.
                eng_units = BACstac_Engineering_Units.VOLT_AMPERES;
            }
            else if (unitStr == "kVA")
            {
                eng_units = BACstac_Engineering_Units.KILOVOLT_AMPERES;
            }
            else if (unitStr == "VAR")
            {
                eng_units = BACstac_Engineering_Units.VOLT_AMPERES_REACTIVE;
            }
            else if (unitStr == "kVAR")
            {
                eng_units = BACstac_Engineering_Units.KILOVOLT_AMPERES_REACTIVE;
            }
            else if (unitStr == "MVAR")
            {
                eng_units = BACstac_Engineering_Units.MEGAVOLT_AMPERES_REACTIVE;
            }
            else if (unitStr == "MVA")
            {
                eng_units = BACstac_Engineering_Units.MEGAVOLT_AMPERES;
            }
            else if (unitStr == "V/DegK")
            {
                eng_units = BACstac_Engineering_Units.VOLTS_PER_DEGREE_KELVIN;
            }
            else if (unitStr == "V/m")
            {
                eng_units = BACstac_Engineering_Units.VOLTS_PER_METER;
            }
            else if (unitStr == "Degrees-Phase")
            {
                eng_units = BACstac_Engineering_Units.DEGREES_PHASE;
            }
            else if (unitStr == "Power-Factor")
            {
                eng_units = BACstac_Engineering_Units.POWER_FACTOR;
            }
            else if (unitStr == "webers")
            {
                eng_units = BACstac_Engineering_Units.WEBERS;
            }
            else if (unitStr == "J")
            {
                // A single-letter unit matches only when it is the entire string, so "J" here, and
                // "N" and "m" below, never catch longer strings that start with them.
                eng_units = BACstac_Engineering_Units.JOULES;
            }
            else if (unitStr == "kJ")
            {
                eng_units = BACstac_Engineering_Units.KILOJOULES;
            }
            else if (unitStr == "kJ/kg")
            {
                eng_units = BACstac_Engineering_Units.KILOJOULE_PER_KILOGRAM;
            }
            else if (unitStr == "MJ")
            {
                eng_units = BACstac_Engineering_Units.MEGAJOULES;
            }
            else if (unitStr == "Wh")
            {
                eng_units = BACstac_Engineering_Units.WATT_HOURS;
            }
            else if (unitStr == "kWh")
            {
                eng_units = BACstac_Engineering_Units.KILOWATT_HOURS;
            }
            else if (unitStr == "MWh")
            {
                eng_units = BACstac_Engineering_Units.MEGAWATT_HOURS;
            }
            else if (unitStr == "Btu's")
            {
                // The apostrophe is part of the literal, so "Btus" without it is not recognised
                // here or in the per-pound and per-hour variants.
                eng_units = BACstac_Engineering_Units.BTUS;
            }
            else if (unitStr == "kBtu's")
            {
                eng_units = BACstac_Engineering_Units.KILO_BTUS;
            }
            else if (unitStr == "MBtu's")
            {
                eng_units = BACstac_Engineering_Units.MEGA_BTUS;
            }
            else if (unitStr == "thm")
            {
                eng_units = BACstac_Engineering_Units.THERMS;
            }
            else if (unitStr == "ton-hrs")
            {
                eng_units = BACstac_Engineering_Units.TON_HOURS;
            }
            else if (unitStr == "J/kg-Dry-Air")
            {
                eng_units = BACstac_Engineering_Units.JOULES_PER_KILOGRAM_DRY_AIR;
            }
            else if (unitStr == "kJ/kg-Dry-Air")
            {
                eng_units = BACstac_Engineering_Units.KILOJOULES_PER_KILOGRAM_DRY_AIR;
            }
            else if (unitStr == "MJ/kg-Dry-Air")
            {
                eng_units = BACstac_Engineering_Units.MEGAJOULES_PER_KILOGRAM_DRY_AIR;
            }
            else if (unitStr == "Btu's/lb-Dry-Air")
            {
                eng_units = BACstac_Engineering_Units.BTUS_PER_POUND_DRY_AIR;
            }
            else if (unitStr == "Btu's/lb")
            {
                eng_units = BACstac_Engineering_Units.BTUS_PER_POUND;
            }
            else if (unitStr == "J/°K")
            {
                eng_units = BACstac_Engineering_Units.JOULES_PER_DEGREE_KELVIN;
            }
            else if (unitStr == "kJ/°K")
            {
                eng_units = BACstac_Engineering_Units.KILOJOULES_PER_DEGREE_KELVIN;
            }
            else if (unitStr == "MJ/°K")
            {
                eng_units = BACstac_Engineering_Units.MEGAJOULES_PER_DEGREE_KELVIN;
            }
            else if (unitStr == "J/kg-°K")
            {
                eng_units = BACstac_Engineering_Units.JOULES_PER_KILOGRAM_DEGREE_KELVIN;
            }
            else if (unitStr == "N")
            {
                eng_units = BACstac_Engineering_Units.Newton;
            }
            else if (unitStr == "cycles/hr")
            {
                eng_units = BACstac_Engineering_Units.CYCLES_PER_HOUR;
            }
            else if (unitStr == "cycles/min")
            {
                eng_units = BACstac_Engineering_Units.CYCLES_PER_MINUTE;
            }
            else if (unitStr == "Hz")
            {
                // "Hz", "kHz" and "MHz" each need exact case; "khz" falls to the default.
                eng_units = BACstac_Engineering_Units.HERTZ;
            }
            else if (unitStr == "kHz")
            {
                eng_units = BACstac_Engineering_Units.KILOHERTZ;
            }
            else if (unitStr == "MHz")
            {
                eng_units = BACstac_Engineering_Units.MEGAHERTZ;
            }
            else if (unitStr == "/hr")
            {
                // Rate units with a leading slash ("/hr" here, "/min" and "/sec" below) carry no
                // quantity before the slash.
                eng_units = BACstac_Engineering_Units.PER_HOUR;
            }
            else if (unitStr == "grams-H2O/kg-Dry-Air")
            {
                eng_units = BACstac_Engineering_Units.GRAMS_OF_WATER_PER_KILOGRAM_DRY_AIR;
            }
            else if (unitStr == "%RH")
            {
                // "%RH" is a separate literal from the plain "%" tested further down; whole-string
                // equality keeps them apart.
                eng_units = BACstac_Engineering_Units.PERCENT_RELATIVE_HUMIDITY;
            }
            else if (unitStr == "mm")
            {
                eng_units = BACstac_Engineering_Units.MILLIMETERS;
            }
            else if (unitStr == "m")
            {
                // "m" and "mm" are separate literals, so METERS is chosen only for the bare "m".
                eng_units = BACstac_Engineering_Units.METERS;
            }
            else if (unitStr == "in")
            {
                eng_units = BACstac_Engineering_Units.INCHES;
            }
            else if (unitStr == "ft")
            {
                eng_units = BACstac_Engineering_Units.FEET;
            }
            else if (unitStr == "cm")
            {
                eng_units = BACstac_Engineering_Units.CENTIMETERS;
            }
            else if (unitStr == "candelas")
            {
                eng_units = BACstac_Engineering_Units.CANDELAS;
            }
            else if (unitStr == "candelas/m2")
            {
                eng_units = BACstac_Engineering_Units.CANDELAS_PER_SQUARE_METER;
            }
            else if (unitStr == "Watts/ft²")
            {
                eng_units = BACstac_Engineering_Units.WATTS_PER_SQUARE_FOOT;
            }
            else if (unitStr == "Watts/m²")
            {
                eng_units = BACstac_Engineering_Units.WATTS_PER_SQUARE_METER;
            }
            else if (unitStr == "lm")
            {
                eng_units = BACstac_Engineering_Units.LUMENS;
            }
            else if (unitStr == "lx")
            {
                eng_units = BACstac_Engineering_Units.LUX;
            }
            else if (unitStr == "fc")
            {
                eng_units = BACstac_Engineering_Units.FOOT_CANDLES;
            }
            else if (unitStr == "kg")
            {
                eng_units = BACstac_Engineering_Units.KILOGRAMS;
            }
            else if (unitStr == "lb")
            {
                // "lb" alone gives POUNDS_MASS; the per-time forms "lb/min", "lb/hr" and "lb/s"
                // each have their own branch.
                eng_units = BACstac_Engineering_Units.POUNDS_MASS;
            }
            else if (unitStr == "tons")
            {
                eng_units = BACstac_Engineering_Units.TONS;
            }
            else if (unitStr == "grams/s")
            {
                eng_units = BACstac_Engineering_Units.GRAMS_PER_SECOND;
            }
            else if (unitStr == "grams/min")
            {
                eng_units = BACstac_Engineering_Units.GRAMS_PER_MINUTE;
            }
            else if (unitStr == "kg/sec")
            {
                eng_units = BACstac_Engineering_Units.KILOGRAMS_PER_SECOND;
            }
            else if (unitStr == "kg/min")
            {
                eng_units = BACstac_Engineering_Units.KILOGRAMS_PER_MINUTE;
            }
            else if (unitStr == "kg/hr")
            {
                eng_units = BACstac_Engineering_Units.KILOGRAMS_PER_HOUR;
            }
            else if (unitStr == "lb/min")
            {
                eng_units = BACstac_Engineering_Units.POUNDS_MASS_PER_MINUTE;
            }
            else if (unitStr == "lb/hr")
            {
                eng_units = BACstac_Engineering_Units.POUNDS_MASS_PER_HOUR;
            }
            else if (unitStr == "tons/hr")
            {
                eng_units = BACstac_Engineering_Units.TONS_PER_HOUR;
            }
            else if (unitStr == "lb/s")
            {
                eng_units = BACstac_Engineering_Units.POUNDS_MASS_PER_SECOND;
            }
            else if (unitStr == "mW")
            {
                eng_units = BACstac_Engineering_Units.MILLIWATTS;
            }
            else if (unitStr == "Watts")
            {
                eng_units = BACstac_Engineering_Units.WATTS;
            }
            else if (unitStr == "KWatts")
            {
                // This literal uses an uppercase K, unlike "kV", "kWh" and the other kilo
                // prefixes, so "kWatts" falls through to the default.
                eng_units = BACstac_Engineering_Units.KILOWATTS;
            }
            else if (unitStr == "MWatts")
            {
                eng_units = BACstac_Engineering_Units.MEGAWATTS;
            }
            else if (unitStr == "Btu's/hr")
            {
                eng_units = BACstac_Engineering_Units.BTUS_PER_HOUR;
            }
            else if (unitStr == "kBtu's/hr")
            {
                eng_units = BACstac_Engineering_Units.KILOBTUS_PER_HOUR;
            }
            else if (unitStr == "hp")
            {
                eng_units = BACstac_Engineering_Units.HORSEPOWER;
            }
            else if (unitStr == "tons-refrigeration")
            {
                eng_units = BACstac_Engineering_Units.TONS_REFRIGERATION;
            }
            else if (unitStr == "Pa")
            {
                eng_units = BACstac_Engineering_Units.PASCALS;
            }
            else if (unitStr == "HPa")
            {
                // Only uppercase "HPa" is accepted for HECTOPASCALS.
                eng_units = BACstac_Engineering_Units.HECTOPASCALS;
            }
            else if (unitStr == "kPa")
            {
                eng_units = BACstac_Engineering_Units.KILOPASCALS;
            }
            else if (unitStr == "mBars")
            {
                eng_units = BACstac_Engineering_Units.MILLIBARS;
            }
            else if (unitStr == "Bars")
            {
                eng_units = BACstac_Engineering_Units.BARS;
            }
            else if (unitStr == "psi")
            {
                eng_units = BACstac_Engineering_Units.POUNDS_FORCE_PER_SQUARE_INCH;
            }
            else if (unitStr == "cmWC")
            {
                eng_units = BACstac_Engineering_Units.CENTIMETERS_OF_WATER;
            }
            else if (unitStr == "inWC")
            {
                eng_units = BACstac_Engineering_Units.INCHES_OF_WATER;
            }
            else if (unitStr == "mmHg")
            {
                eng_units = BACstac_Engineering_Units.MILLIMETERS_OF_MERCURY;
            }
            else if (unitStr == "cmHg")
            {
                eng_units = BACstac_Engineering_Units.CENTIMETERS_OF_MERCURY;
            }
            else if (unitStr == "inHg")
            {
                eng_units = BACstac_Engineering_Units.INCHES_OF_MERCURY;
            }
            else if ((unitStr == "�F") || (unitStr == "°F"))
            {
                // This temperature branch and several that follow accept two literal forms side by
                // side; either form returns the same unit.
                eng_units = BACstac_Engineering_Units.DEGREES_FAHRENHEIT;
            }
            else if ((unitStr == "�C") || (unitStr == "°C"))
            {
                eng_units = BACstac_Engineering_Units.DEGREES_CELSIUS;
            }
            else if ((unitStr == "�K") || (unitStr == "°K"))
            {
                eng_units = BACstac_Engineering_Units.DEGREES_KELVIN;
            }
            else if ((unitStr == "�days-C") || (unitStr == "°days-C"))
            {
                eng_units = BACstac_Engineering_Units.DEGREE_DAYS_CELSIUS;
            }
            else if ((unitStr == "�days-F") || (unitStr == "°days-F"))
            {
                eng_units = BACstac_Engineering_Units.DEGREE_DAYS_FAHRENHEIT;
            }
            else if ((unitStr == "delta-�F") || (unitStr == "delta-°F"))
            {
                eng_units = BACstac_Engineering_Units.DELTA_DEGREE_FAHRENHEIT;
            }
            else if (unitStr == "DegK/h")
            {
                // Hour suffixes are not uniform: "DegK/h" uses "h", "m/hr" and "L/hr" use "hr",
                // and the Fahrenheit-per-hour branch below accepts "DegF/h" next to "°F/hr".
                eng_units = BACstac_Engineering_Units.DEGREES_KELVIN_PER_HOUR;
            }
            else if (unitStr == "DegK/min")
            {
                eng_units = BACstac_Engineering_Units.DEGREES_KELVIN_PER_MINUTE;
            }
            else if ((unitStr == "delta-�K") || (unitStr == "delta-°K"))
            {
                // This is for DeltaKelvin unit in BacStage
                eng_units = BACstac_Engineering_Units.DEGREES_DELTA_KELVIN;
            }
            else if (unitStr == "years")
            {
                eng_units = BACstac_Engineering_Units.YEARS;
            }
            else if (unitStr == "months")
            {
                eng_units = BACstac_Engineering_Units.MONTHS;
            }
            else if (unitStr == "weeks")
            {
                eng_units = BACstac_Engineering_Units.WEEKS;
            }
            else if (unitStr == "days")
            {
                eng_units = BACstac_Engineering_Units.DAYS;
            }
            else if (unitStr == "hours")
            {
                eng_units = BACstac_Engineering_Units.HOURS;
            }
            else if (unitStr == "minutes")
            {
                eng_units = BACstac_Engineering_Units.MINUTES;
            }
            else if (unitStr == "seconds")
            {
                eng_units = BACstac_Engineering_Units.SECONDS;
            }
            else if (unitStr == "hsec")
            {
                // "hsec" is the only spelling for HUNDREDTHS_SECONDS, and "ms" the only one for
                // MILLISECONDS.
                eng_units = BACstac_Engineering_Units.HUNDREDTHS_SECONDS;
            }
            else if (unitStr == "ms")
            {
                eng_units = BACstac_Engineering_Units.MILLISECONDS;
            }
            else if (unitStr == "Nm")
            {
                // "Nm" returns NEWTON_METERS, whereas "newton-m" further down returns
                // NEWTON_METER, a different member name.
                eng_units = BACstac_Engineering_Units.NEWTON_METERS;
            }
            else if (unitStr == "mm/s")
            {
                eng_units = BACstac_Engineering_Units.MILLIMETERS_PER_SECOND;
            }
            else if (unitStr == "mm/min")
            {
                eng_units = BACstac_Engineering_Units.MILLIMETERS_PER_MINUTE;
            }
            else if (unitStr == "m/s")
            {
                eng_units = BACstac_Engineering_Units.METERS_PER_SECOND;
            }
            else if (unitStr == "m/min")
            {
                eng_units = BACstac_Engineering_Units.METERS_PER_MINUTE;
            }
            else if (unitStr == "m/hr")
            {
                eng_units = BACstac_Engineering_Units.METERS_PER_HOUR;
            }
            else if (unitStr == "km/hr")
            {
                eng_units = BACstac_Engineering_Units.KILOMETERS_PER_HOUR;
            }
            else if (unitStr == "ft/s")
            {
                eng_units = BACstac_Engineering_Units.FEET_PER_SECOND;
            }
            else if (unitStr == "ft/min")
            {
                eng_units = BACstac_Engineering_Units.FEET_PER_MINUTE;
            }
            else if (unitStr == "mph")
            {
                eng_units = BACstac_Engineering_Units.MILES_PER_HOUR;
            }
            else if (unitStr == "cubic-ft")
            {
                eng_units = BACstac_Engineering_Units.CUBIC_FEET;
            }
            else if (unitStr == "cubic-m")
            {
                eng_units = BACstac_Engineering_Units.CUBIC_METERS;
            }
            else if (unitStr == "UK-gallons")
            {
                // The gallon spellings differ between branches: volumes use "UK-gallons" and
                // "US-gallons", while flows use "UK-gallons/min" and "US-Gal/min".
                eng_units = BACstac_Engineering_Units.IMPERIAL_GALLONS;
            }
            else if (unitStr == "liters")
            {
                eng_units = BACstac_Engineering_Units.LITERS;
            }
            else if (unitStr == "US-gallons")
            {
                eng_units = BACstac_Engineering_Units.US_GALLONS;
            }
            else if (unitStr == "cfs")
            {
                eng_units = BACstac_Engineering_Units.CUBIC_FEET_PER_SECOND;
            }
            else if (unitStr == "cfm")
            {
                eng_units = BACstac_Engineering_Units.CUBIC_FEET_PER_MINUTE;
            }
            else if (unitStr == "cubic-m/s")
            {
                eng_units = BACstac_Engineering_Units.CUBIC_METERS_PER_SECOND;
            }
            else if (unitStr == "cubic-m/min")
            {
                eng_units = BACstac_Engineering_Units.CUBIC_METERS_PER_MINUTE;
            }
            else if (unitStr == "cmh")
            {
                // "cmh" is the only spelling accepted for CUBIC_METERS_PER_HOUR; "cubic-m/hr" is
                // not tested.
                eng_units = BACstac_Engineering_Units.CUBIC_METERS_PER_HOUR;
            }
            else if (unitStr == "UK-gallons/min")
            {
                eng_units = BACstac_Engineering_Units.IMPERIAL_GALLONS_PER_MINUTE;
            }
            else if (unitStr == "L/s")
            {
                eng_units = BACstac_Engineering_Units.LITERS_PER_SECOND;
            }
            else if (unitStr == "L/min")
            {
                eng_units = BACstac_Engineering_Units.LITERS_PER_MINUTE;
            }
            else if (unitStr == "L/hr")
            {
                eng_units = BACstac_Engineering_Units.LITERS_PER_HOUR;
            }
            else if (unitStr == "US-Gal/min")
            {
                eng_units = BACstac_Engineering_Units.US_GALLONS_PER_MINUTE;
            }
            else if (unitStr == "Deg-Angular")
            {
                eng_units = BACstac_Engineering_Units.DEGREES_ANGULAR;
            }
            else if ((unitStr == "DegC/hr") || (unitStr == "°C/hr") || (unitStr == "�C/hr"))
            {
                // Degree Celcius per hour
                eng_units = BACstac_Engineering_Units.DEGREES_CELSIUS_PER_HOUR;
            }
            else if ((unitStr == "DegC/min") || (unitStr == "°C/min") || (unitStr == "�C/min"))
            {
                // Degree Celcius per min
                eng_units = BACstac_Engineering_Units.DEGREES_CELSIUS_PER_MINUTE;
            }
            else if ((unitStr == "DegF/h") || (unitStr == "°F/hr") || (unitStr == "�F/hr"))
            {
                // Degree Fahrenheit per hour
                eng_units = BACstac_Engineering_Units.DEGREES_FAHRENHEIT_PER_HOUR;
            }
            else if ((unitStr == "DegF/min") || (unitStr == "°F/min") || (unitStr == "�F/min"))
            {
                // Degree Fahrenheit per min
                eng_units = BACstac_Engineering_Units.DEGREES_FAHRENHEIT_PER_MINUTE;
            }
            else if (unitStr == "joules/sec")
            {
                eng_units = BACstac_Engineering_Units.JOULES_PER_SECOND;
            }
            else if (unitStr == "kg/m3")
            {
                eng_units = BACstac_Engineering_Units.KILOGRAMS_PER_CUBIC_METER;
            }
            else if (unitStr == "°")
            {
                // A lone "°" maps to DEGREES_ANGULAR, the same result as "Deg-Angular". Strings
                // such as "°F" or "°C/hr" do not reach it, because every comparison is on the
                // whole string.
                eng_units = BACstac_Engineering_Units.DEGREES_ANGULAR;
            }
            else if (unitStr == "kWH/m²")
            {
                // "kWH" with an uppercase H is a different string from "kWh" above and is matched
                // only inside these two per-area literals.
                eng_units = BACstac_Engineering_Units.KILOWATT_HOURS_PER_SQUARE_METER;
            }
            else if (unitStr == "kWH/ft²")
            {
                eng_units = BACstac_Engineering_Units.KILOWATT_HOURS_PER_SQUARE_FOOT;
            }
            else if (unitStr == "MJ/m²")
            {
                eng_units = BACstac_Engineering_Units.MEGAJOULES_PER_SQUARE_METER;
            }
            else if (unitStr == "MJ/ft²")
            {
                // The per-square-foot megajoule literal returns MJOULES_PER_SQUARE_FOOT, whose
                // name is spelled differently from MEGAJOULES_PER_SQUARE_METER on the line before.
                eng_units = BACstac_Engineering_Units.MJOULES_PER_SQUARE_FOOT;
            }
            else if (unitStr == "no-units")
            {
                // "no-units" returns NO_UNITS, a separate member name from the EU_NO_UNITS
                // default; their numeric values are set by the enumeration.
                eng_units = BACstac_Engineering_Units.NO_UNITS;
            }
            else if (unitStr == "newton-sec")
            {
                eng_units = BACstac_Engineering_Units.NEWTON_SECOND;
            }
            else if (unitStr == "newton-m")
            {
                eng_units = BACstac_Engineering_Units.NEWTON_METER;
            }
            else if (unitStr == "ppm")
            {
                eng_units = BACstac_Engineering_Units.PARTS_PER_MILLION;
            }
            else if (unitStr == "ppb")
            {
                eng_units = BACstac_Engineering_Units.PARTS_PER_BILLION;
            }
            else if (unitStr == "%")
            {
                // "%" must be the whole string; "%RH", "%/s" and the obscuration strings each have
                // their own branch.
                eng_units = BACstac_Engineering_Units.PERCENT;
            }
            else if (unitStr == "%-obscuration/ft")
            {
                eng_units = BACstac_Engineering_Units.PERCENT_OBSCURATION_PER_FOOT;
            }
            else if (unitStr == "%-obscuration/m")
            {
                eng_units = BACstac_Engineering_Units.PERCENT_OBSCURATION_PER_METER;
            }
            else if (unitStr == "%/s")
            {
                eng_units = BACstac_Engineering_Units.PERCENT_PER_SECOND;
            }
            else if (unitStr == "/min")
            {
                eng_units = BACstac_Engineering_Units.PER_MINUTE;
            }
            else if (unitStr == "/sec")
            {
                eng_units = BACstac_Engineering_Units.PER_SECOND;
            }
            else if ((unitStr == "psi/�F") || (unitStr == "psi/°F") || (unitStr == "psi/DegF"))
            {
                // Three spellings are accepted for PSI_PER_DEGREE_FAHRENHEIT, including the text
                // form "psi/DegF".
                eng_units = BACstac_Engineering_Units.PSI_PER_DEGREE_FAHRENHEIT;
            }
            else if ((unitStr == "radians") || (unitStr == "rad"))
            {
                // Both "radians" and the short "rad" map to RADIANS, but only the long form
                // "radians/sec" is accepted for the per-second unit.
                eng_units = BACstac_Engineering_Units.RADIANS;
            }
            else if (unitStr == "radians/sec")
            {
                eng_units = BACstac_Engineering_Units.RADIANS_PER_SECOND;
            }
            else if (unitStr == "m2/newton")
            {
                eng_units = BACstac_Engineering_Units.SQUARE_METERS_PER_NEWTON;
            }
            else if (unitStr == "rpm")
            {
                eng_units = BACstac_Engineering_Units.REVOLUTIONS_PER_MINUTE;
            }
            else if (unitStr == "watts/m2/DegK")
            {
                // The per-square-metre form accepts only "watts/m2/DegK", while the per-metre
                // branch below also accepts a shorter "W/m/°K".
                eng_units = BACstac_Engineering_Units.WATTS_PER_SQUARE_METER_DEGREE_KELVIN;
            }
            else if ((unitStr == "W/m/°K") || (unitStr == "watts/m/DegK"))
            {
                // Last test in the chain; a string that fails it and every earlier test keeps
                // EU_NO_UNITS from the start of the method.
                eng_units = BACstac_Engineering_Units.WATTS_PER_METER_PER_DEGREE_KELVIN;
            }

            // Returns the member's underlying numeric value: "kPa" yields (uint)KILOPASCALS, and
            // an unknown string yields (uint)EU_NO_UNITS.
            return (uint)eng_units;
        }

        /// <summary>
        /// Parse assigned string to a value based on following format:
        /// Expression => ITEM_NAME=VALUE
        /// </summary> 
        protected void getValue()
        {
            // Any exception in the steps below is logged and swallowed, so callers get no failure
            // signal, and Name and m_Value keep what they held before the step that failed.
            try
            {
                // Only the first '=' splits the line, so "A=B=C" gives name "A" and value "B=C".
                // With no '=' the index is -1.
                int equalSignIndex = m_RawLine.IndexOf("=");
                // Name is set only when '=' appears after position 0; a line that starts with '='
                // or contains none leaves Name unchanged.
                if (equalSignIndex > 0)
                {
                    // Example: in "Setpoint=21.5" the '=' is at index 8, so the name becomes
                    // "Setpoint".
                    this.Name = m_RawLine.Substring(0, equalSignIndex);
                }

                // A value is taken unless '=' is the last character. With no '=', -1 is below
                // Length - 1 for any non-empty line, so the whole line becomes m_Value; a line
                // ending in '=' skips this, and m_Value keeps its old content.
                if (equalSignIndex < m_RawLine.Length - 1)
                {
                    // Continuing the example, Substring(9) of "Setpoint=21.5" gives "21.5".
                    // Nothing is trimmed, so spaces around '=' stay in both parts.
                    this.m_Value = m_RawLine.Substring(equalSignIndex + 1);
                }
            }
            catch (Exception ex)
            {
                // Writes the message and stack trace through TCLogger at Error level, tagged with
                // this method's name.
                TCLogger.Write(ex.Message + " " + ex.StackTrace, "Error", 1, 1, TraceEventType.Error, "BACStageObjectProperty.getValue() ");
            }
        }
    }
}
