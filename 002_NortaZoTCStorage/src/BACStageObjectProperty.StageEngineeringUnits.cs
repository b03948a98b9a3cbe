/*
 * Turns a numeric engineering-units code into a short text for display. The code is held in a uint
 * and lives in the partial BACStageObjectProperty class. The value is cast to the
 * BACstac_Engineering_Units enum and tested against its members in one long if/else-if chain. The
 * text of the first branch that matches replaces a "no-units" default. Nothing outside the method
 * is read or written, so callers need no setup and no particular call order. Any code without a
 * branch, including values that have no named enum member, comes back as "no-units".
 */
using System;
using NortaZo.TC.Globals;

namespace NortaZo.TC.Storage
{
    public partial class BACStageObjectProperty : IComparable
    {

        /// <summary>
        /// Gets the display text of the BAC stage engineering units.
        /// </summary>
        /// <param name="unitNum">The unit num.</param>
        /// <returns>System.String.</returns>
        protected string getBACStageEngineering_Units(uint unitNum)
        {
            NortaZo.TC.BACGlobals.BACstac_Engineering_Units un = NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_NoUnits;
            // Casting a uint to an enum in C# does no range check and never throws. A value with
            // no named member keeps its number, matches none of the branches below, and ends up
            // with the default text. Callers can therefore pass any code without guarding it
            // first.
            un = (NortaZo.TC.BACGlobals.BACstac_Engineering_Units)unitNum;

            //return the unit string description
            string unitText = "no-units";
            // Each branch compares the enum value for equality, one after another, and stops at
            // the first match. If two members ever shared a numeric value, only the earlier branch
            // could fire. Adding a unit means adding a branch anywhere before the chain ends;
            // leaving out a member makes that code show "no-units". This first group covers area,
            // and each text uses a superscript ² character, so the strings are not plain ASCII.
            if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_mSqMeters)
            {
                unitText = "m²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_SqFt)
            {
                // Square feet use the same superscript style as square metres, giving "ft²".
                unitText = "ft²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_mSqInch)
            {
                // Square inches and square centimetres follow the superscript pattern of the area
                // branches above.
                unitText = "in²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_mSqCentimeter)
            {
                unitText = "cm²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency1)
            {
                // The ten currency members each map to a generic label, "currency1" through
                // "currency10". The digit in the label matches the digit in the member name. No
                // currency symbol or code is produced, so the text alone does not say which money
                // unit is meant.
                unitText = "currency1";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency2)
            {
                unitText = "currency2";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency3)
            {
                unitText = "currency3";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency4)
            {
                unitText = "currency4";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency5)
            {
                unitText = "currency5";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency6)
            {
                unitText = "currency6";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency7)
            {
                unitText = "currency7";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency8)
            {
                unitText = "currency8";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency9)
            {
                unitText = "currency9";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_currency10)
            {
                // This is the last currency branch. After it the chain moves on to electrical
                // current.
                unitText = "currency10";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliAmps)
            {
                // Current units come out as a mix of symbols and words: "mA" for milliamps but the
                // full word "Amperes" for amperes. Code that parses these texts cannot assume one
                // style.
                unitText = "mA";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Amperes)
            {
                unitText = "Amperes";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_amps_per_meter)
            {
                // Current density texts use a slash, for example "amps/m". The next branch writes
                // square metres with a plain "2" and not the superscript used in the area
                // branches.
                unitText = "amps/m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_amps_per_sq_meter)
            {
                unitText = "amps/m2";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_amps_sq_m)
            {
                // This member gives a hyphenated text, "amps-sq-m", unlike the slash style of the
                // two branches just above.
                unitText = "amps-sq-m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_farads)
            {
                // Capacitance, inductance, conductance and magnetic units come out as lower-case
                // full words: "farads", "henrys", "siemens", "teslas", "webers".
                unitText = "farads";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_henrys)
            {
                unitText = "henrys";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Ohms)
            {
                // The resistance branches give "Ohms", "ohm-meters", "mOhms", "MOhms" and "kOhms".
                // Case differs between them, so any comparison against these texts must use the
                // exact spelling.
                unitText = "Ohms";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Ohm_meters)
            {
                unitText = "ohm-meters";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliOhms)
            {
                unitText = "mOhms";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MegaOhms)
            {
                unitText = "MOhms";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kOhms)
            {
                unitText = "kOhms";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_siemens)
            {
                unitText = "siemens";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_siemens_per_meter)
            {
                unitText = "siemens/m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_teslas)
            {
                unitText = "teslas";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Volts)
            {
                // Voltage texts include "Volts", "MV", "kV" and "mV". The megavolt and millivolt
                // texts differ only by letter case, so a case-insensitive comparison would confuse
                // the two.
                unitText = "Volts";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MV)
            {
                unitText = "MV";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kV)
            {
                unitText = "kV";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliVolts)
            {
                unitText = "mV";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_VA)
            {
                // Apparent and reactive power come out as "VA", "kVA", "VAR", "kVAR", "MVAR" and
                // "MVA". These are separate members from the real-power watt branches further
                // down.
                unitText = "VA";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KiloVA)
            {
                unitText = "kVA";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_VAR)
            {
                unitText = "VAR";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kVAR)
            {
                unitText = "kVAR";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MVAR)
            {
                unitText = "MVAR";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MVA)
            {
                unitText = "MVA";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_volts_per_degK)
            {
                // Voltage gradients per kelvin and per metre use a slash, giving "V/DegK" and
                // "V/m". Here kelvin is written as "DegK" and not with the degree sign used by the
                // heat-capacity branches.
                unitText = "V/DegK";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_volts_per_meter)
            {
                unitText = "V/m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegreesPhase)
            {
                // Phase angle and power factor come out as hyphenated words, "Degrees-Phase" and
                // "Power-Factor", and not as symbols.
                unitText = "Degrees-Phase";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Power_Factor)
            {
                unitText = "Power-Factor";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_webers)
            {
                unitText = "webers";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Joules)
            {
                // Energy units use short symbols: "J", "kJ", "kJ/kg", "MJ", "Wh", "kWh" and "MWh".
                // These branches hold only an assignment plus a blank line; the blank lines do not
                // change how they behave.
                unitText = "J";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kJoules)
            {
                unitText = "kJ";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kJ_per_kg)
            {
                unitText = "kJ/kg";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MJoules)
            {
                unitText = "MJ";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_WattHrs)
            {
                unitText = "Wh";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KiloWattHrs)
            {
                unitText = "kWh";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MWattHrs)
            {
                unitText = "MWh";

            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_BTUs)
            {
                // British thermal units come out with an apostrophe, "Btu's", and the kilo and
                // mega branches after it follow the same form. The same spelling appears again in
                // the Btu-per-hour and per-pound branches.
                unitText = "Btu's";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KiloBTUs)
            {
                unitText = "kBtu's";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MegaBTUs)
            {
                unitText = "MBtu's";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_therms)
            {
                // Therms give the short symbol "thm", and ton-hours give the hyphenated "ton-hrs".
                unitText = "thm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_ton_hrs)
            {
                unitText = "ton-hrs";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_J_per_kg_dry_air)
            {
                // Enthalpy per mass of dry air has a "-Dry-Air" suffix on each text: J, kJ and MJ
                // per kilogram, and "Btu's/lb-Dry-Air". The next branch after these gives
                // "Btu's/lb" with no suffix.
                unitText = "J/kg-Dry-Air";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kJ_per_kg_dry_air)
            {
                unitText = "kJ/kg-Dry-Air";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MJ_per_kg_dry_air)
            {
                unitText = "MJ/kg-Dry-Air";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Btu_per_pound_dry_air)
            {
                unitText = "Btu's/lb-Dry-Air";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_BTU_per_pound)
            {
                unitText = "Btu's/lb";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_joules_per_degree_Kelvin)
            {
                // Heat-capacity texts use the degree sign with K, for example "J/°K" and
                // "J/kg-°K". This differs from the "DegK" spelling used by the voltage-gradient
                // and heat-rate branches.
                unitText = "J/°K";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kilojoules_per_deg_Kelvin)
            {
                unitText = "kJ/°K";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_megajoules_per_deg_Kelvin)
            {
                unitText = "MJ/°K";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_joules_per_kg_degree_Kelvin)
            {
                unitText = "J/kg-°K";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Newton)
            {
                // Force gives the single letter "N". Newton-metres, newton-seconds and "newton-m"
                // each have their own branch later in the chain.
                unitText = "N";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CyclesperHour)
            {
                // Frequency and cycle-rate branches give "cycles/hr", "cycles/min", "Hz", "kHz"
                // and "MHz".
                unitText = "cycles/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CyclesperMinute)
            {
                unitText = "cycles/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Hertz)
            {
                unitText = "Hz";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KiloHertz)
            {
                unitText = "kHz";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MegaHertz)
            {
                unitText = "MHz";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_perHour)
            {
                // This text starts with a slash, "/hr", with no quantity in front. It is meant to
                // follow a number when shown. "/min" and "/sec" further down use the same form.
                unitText = "/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_gram_per_kg)
            {
                // The humidity-ratio member gives the longest text in this area,
                // "grams-H2O/kg-Dry-Air", and relative humidity gives "%RH".
                unitText = "grams-H2O/kg-Dry-Air";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Relative_Humidity)
            {
                unitText = "%RH";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliMeters)
            {
                // Length units come out as plain symbols: "mm", "m", "in", "ft" and "cm". Metres
                // here is just "m", the same letter that ends other texts such as "amps/m".
                unitText = "mm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Meters)
            {
                unitText = "m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Inches)
            {
                unitText = "in";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Feet)
            {
                unitText = "ft";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Centimeters)
            {
                unitText = "cm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_candelas)
            {
                // Luminous intensity uses the word "candelas", and luminance per square metre
                // writes the area with a plain "2".
                unitText = "candelas";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_candelas_per_sq_meter)
            {
                unitText = "candelas/m2";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_WattsPerSqFoot)
            {
                // Power per area uses the superscript ², giving "Watts/ft²" and "Watts/m²". The
                // light-level branches after these give the symbols "lm", "lx" and "fc".
                unitText = "Watts/ft²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_WattsPerSqMeter)
            {
                unitText = "Watts/m²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Lumens)
            {
                unitText = "lm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Luxes)
            {
                unitText = "lx";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_foot_candles)
            {
                unitText = "fc";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Kilograms)
            {
                // Mass texts are "kg", "lb" and "tons". "tons" is a different text from the
                // refrigeration-capacity branch further down, which gives "tons-refrigeration".
                unitText = "kg";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PoundsMass)
            {
                unitText = "lb";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Tons)
            {
                unitText = "tons";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_grams_per_second)
            {
                // Mass-flow texts use a slash with a time unit. Seconds are written "s" for grams
                // and pounds but "sec" for kilograms ("kg/sec"), and hours are written "hr".
                unitText = "grams/s";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_grams_per_minute)
            {
                unitText = "grams/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KgPerSec)
            {
                unitText = "kg/sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KgPerMin)
            {
                unitText = "kg/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KgPerHr)
            {
                unitText = "kg/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PoundsPerMin)
            {
                unitText = "lb/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PoundsPerHr)
            {
                unitText = "lb/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_tons_per_h)
            {
                unitText = "tons/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PoundsMass_per_Second)
            {
                unitText = "lb/s";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliWatts)
            {
                // Real power texts are "mW", "Watts", "KWatts" and "MWatts". The kilowatt text
                // starts with an upper-case K, unlike "kW" in the energy branches, so display or
                // matching code should take each text exactly as given.
                unitText = "mW";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Watts)
            {
                unitText = "Watts";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KiloWatts)
            {
                unitText = "KWatts";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MegaWatts)
            {
                unitText = "MWatts";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_BTUsPerHour)
            {
                // Heat rates come out as "Btu's/hr" and "kBtu's/hr", then horsepower as "hp". The
                // refrigeration-capacity member gives "tons-refrigeration".
                unitText = "Btu's/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kBTU_per_h)
            {
                unitText = "kBtu's/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Horsepower)
            {
                unitText = "hp";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Tons_Refrig)
            {
                unitText = "tons-refrigeration";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Pascals)
            {
                // Pressure texts include "Pa", "HPa", "kPa", "mBars", "Bars" and "psi". Each is
                // fixed text, and the hectopascal text starts with an upper-case H.
                unitText = "Pa";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Hectopascals)
            {
                unitText = "HPa";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_KiloPascals)
            {
                unitText = "kPa";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_millibars)
            {
                unitText = "mBars";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Bars)
            {
                unitText = "Bars";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PoundsForcePerSqInch)
            {
                unitText = "psi";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CMsWater)
            {
                // Water-column and mercury-column pressures use a "WC" or "Hg" suffix after the
                // length unit, giving "cmWC", "inWC", "mmHg", "cmHg" and "inHg".
                unitText = "cmWC";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_InchesOfWater)
            {
                unitText = "inWC";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_mmOfMercury)
            {
                unitText = "mmHg";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_cmsOfMercury)
            {
                unitText = "cmHg";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_InchesOfMercury)
            {
                unitText = "inHg";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_degree_Fahrenheit)
            {
                // Temperatures use the degree sign: "°F", "°C" and "°K". Like the area
                // superscripts, these need a display surface that supports non-ASCII characters.
                unitText = "°F";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegreesCelsius)
            {
                unitText = "°C";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegreesKelvin)
            {
                unitText = "°K";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_degreesKelvin_per_hour)
            {
                // Rates of change of kelvin per hour and per minute come out as "DegK/hr" and
                // "DegK/min", spelled out without the degree sign.
                unitText = "DegK/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_degreesKelvin_per_minute)
            {
                unitText = "DegK/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_degree_days_Celcius)
            {
                // Degree-day texts put the degree sign before "days" and the scale letter after
                // it, giving "°days-C" and "°days-F".
                unitText = "°days-C";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_degree_days_Fahrenheit)
            {
                unitText = "°days-F";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_delta_degree_Fahrenheit)
            {
                // Temperature differences have a "delta-" prefix, giving "delta-°F" and
                // "delta-°K". This keeps them apart from the absolute "°F" and "°K" texts above.
                unitText = "delta-°F";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_delta_degree_Kelvin)
            {
                unitText = "delta-°K";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_years)
            {
                // Time units from years down to seconds come out as full lower-case plural words.
                // The Weeks and Days members give "weeks" and "days", even though their names
                // start with an upper-case letter.
                unitText = "years";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_months)
            {
                unitText = "months";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Weeks)
            {
                unitText = "weeks";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Days)
            {
                unitText = "days";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_hours)
            {
                unitText = "hours";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_minutes)
            {
                unitText = "minutes";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_seconds)
            {
                unitText = "seconds";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_hundredths_seconds)
            {
                // Hundredths of a second use the abbreviation "hsec", and milliseconds give "ms".
                // These are the two shortest time texts.
                unitText = "hsec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_milliseconds)
            {
                unitText = "ms";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Newton_meters)
            {
                // Torque from the Newton_meters member gives "Nm". The separate Newton_meter
                // member near the end of the chain gives "newton-m", so the two members show
                // different text.
                unitText = "Nm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliMetersPerSec)
            {
                // Linear speed texts use a slash with the time unit: "mm/s", "mm/min", "m/s",
                // "m/min", "m/hr", "km/hr", "ft/s", "ft/min". Miles per hour gives "mph".
                unitText = "mm/s";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilliMetersPerMin)
            {
                unitText = "mm/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MetersPerSec)
            {
                unitText = "m/s";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MetersPerMin)
            {
                unitText = "m/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MetersPerHr)
            {
                unitText = "m/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kmPerHr)
            {
                unitText = "km/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_feet_per_sec)
            {
                unitText = "ft/s";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_feet_per_minute)
            {
                unitText = "ft/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_MilesPerHour)
            {
                unitText = "mph";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CubicFeet)
            {
                // Volumes of cubic size use a "cubic-" prefix, giving "cubic-ft" and "cubic-m".
                // Gallons carry a country prefix so that the two gallon units can be told apart.
                unitText = "cubic-ft";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CubicMeters)
            {
                unitText = "cubic-m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_ImperialGallons)
            {
                // Imperial and US gallons give "UK-gallons" and "US-gallons", and litres give
                // "liters". The later gallon-per-minute branches use different case and spelling.
                unitText = "UK-gallons";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Liters)
            {
                unitText = "liters";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_USGallons)
            {
                unitText = "US-gallons";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CFMsec)
            {
                // Cubic feet per second and per minute come out as the abbreviations "cfs" and
                // "cfm". Cubic metres per second and per minute use the "cubic-m/" form.
                unitText = "cfs";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CFMinute)
            {
                unitText = "cfm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_CubicMetersPerSecond)
            {
                unitText = "cubic-m/s";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_m3PerMin)
            {
                unitText = "cubic-m/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_cmh)
            {
                // The cmh member gives the same three letters as its name. Litres per second,
                // minute and hour use "L/sec", "L/min" and "L/hr".
                unitText = "cmh";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_ImperialGallonsPermin)
            {
                unitText = "UK-gallons/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_LitersPerSecond)
            {
                unitText = "L/sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_LitersPerMinute)
            {
                unitText = "L/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_LitersPerHr)
            {
                unitText = "L/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_USgallonsPerMinute)
            {
                // US gallons per minute gives "US-Gal/min", spelled differently from "US-gallons"
                // above. Any code matching gallon texts needs both spellings.
                unitText = "US-Gal/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DequAngular)
            {
                // This branch gives "Deg-Angular".
                unitText = "Deg-Angular";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegCPerHour)
            {
                // Celsius and Fahrenheit rates use "DegC" and "DegF" without the degree sign. The
                // per-hour suffix is "hr" for Celsius but "h" for Fahrenheit, giving "DegC/hr" and
                // "DegF/h".
                unitText = "DegC/hr";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegCPerMinute)
            {
                unitText = "DegC/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegFPerHour)
            {
                unitText = "DegF/h";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_DegFPerMinute)
            {
                unitText = "DegF/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_joule_per_second)
            {
                // This member gives "joules/sec", separate from the "Watts" branch above. The text
                // shown depends on which member a code resolves to, not on what the physical
                // quantity is.
                unitText = "joules/sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kilogram_per_cubic_meter)
            {
                // Density is written "kg/m3" with a plain 3. Energy per area in the next branches
                // gives "kWH/m²" and "kWH/ft²", with an upper-case H and the superscript ².
                unitText = "kg/m3";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kWH_per_m2)
            {
                unitText = "kWH/m²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_kWH_per_ft2)
            {
                unitText = "kWH/ft²";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_mega_joule_per_m2)
            {
                // Mega-joule per area texts use plain digits, giving "Mjoules/m2" and
                // "Mjoules/ft2". These sit next to the superscript "kWH/" texts just above.
                unitText = "Mjoules/m2";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_mega_joule_per_ft2)
            {
                unitText = "Mjoules/ft2";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_NoUnits)
            {
                // The explicit no-units member gives the same text as the default set before the
                // chain. A caller therefore sees "no-units" both for this member and for any code
                // that matches no branch.
                unitText = "no-units";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Newton_second)
            {
                // Impulse gives "newton-sec", and the Newton_meter member gives "newton-m". Both
                // use the hyphenated word style, not the "Nm" symbol form.
                unitText = "newton-sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_Newton_meter)
            {
                unitText = "newton-m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PartsPerMillion)
            {
                // Concentration ratios give "ppm" and "ppb", and a plain percentage gives "%". "%"
                // is also the start of several later percent-based texts.
                unitText = "ppm";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PartsPerBillion)
            {
                unitText = "ppb";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PercentUnits)
            {
                unitText = "%";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PercentObscPerFoot)
            {
                // Smoke obscuration per length gives "%-obscuration/ft" and "%-obscuration/m".
                // Percent per second gives "%/sec".
                unitText = "%-obscuration/ft";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PercentObscPerMeter)
            {
                unitText = "%-obscuration/m";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PercentPerSec)
            {
                unitText = "%/sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PerMinute)
            {
                // Per-minute and per-second rates give only the slash and time unit, "/min" and
                // "/sec", like the "/hr" branch above.
                unitText = "/min";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_PerSec)
            {
                unitText = "/sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_pounds_force_per_square_inch_difference_Fahrenheit)
            {
                // Pressure change per Fahrenheit degree gives "psi/DegF".
                unitText = "psi/DegF";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_radians)
            {
                // Angle and angular speed give "radians" and "radians/sec", and rotational speed
                // gives "RPM".
                unitText = "radians";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_radians_per_second)
            {
                unitText = "radians/sec";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_RPM)
            {
                unitText = "RPM";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_per_square_meter_per_square_meter)
            {
                unitText = "m2/newton";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_watts_per_square_meter_degree_Kelvin)
            {
                // Heat-transfer coefficients spell out the units, giving "watts/m2/DegK" and
                // "watts/m/DegK". These use lower-case "watts", unlike the "Watts" texts earlier
                // in the chain.
                unitText = "watts/m2/DegK";
            }
            else if (un == NortaZo.TC.BACGlobals.BACstac_Engineering_Units.BACstac_Eng_watts_per_meter_per_degree_Kelvin)
            {
                // This is the last branch in the chain. A code that matched none of the branches
                // above or this one keeps the "no-units" default.
                unitText = "watts/m/DegK";
            }
            // The result is always one of the fixed literals above and is never null or empty,
            // whatever uint was passed in. Callers can show it directly without checking it.
            return unitText;
        }
    }
}
