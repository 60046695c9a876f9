/*
 * Holds unit data. Unit pairs an Id with a list of names and a table of integer values keyed by
 * string. Units exposes UnitList and maps each UnitType to a localized resource string. The static
 * constructor runs on first use of Units: it creates an empty UnitList and loads the embedded
 * Units.xml resource into an XDocument.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Xml.Linq;

namespace landavex.CookDiary
{
    public class Unit
    {
        public Unit()
        {
            Names = new List<string>();
            SubUnits = new Dictionary<string, int>();
        }

        public string Id { get; set; }

        public List<string> Names { get; private set; }

        public Dictionary<string, int> SubUnits { get; private set; }
    }

    public static class Units
    {
        static Units()
        {
            UnitList = new List<Unit>();

            // A manifest resource name is the default namespace, then the folder path, then the
            // file name. If the resource is missing the stream is null and XDocument.Load throws,
            // which then appears as a TypeInitializationException on any use of Units.
            var stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("landavex.CookDiary.Resources.Units.xml");
            var xDoc = XDocument.Load(stream);
            // XDocument.Load reads the whole stream before returning, so the stream can be
            // released right away.
            stream.Dispose();
        } 

        public static List<Unit> UnitList { get; private set; }

        /// <summary>
        /// Every UnitType with a case gets its localized string, and any value without a case gives
        /// an empty string.
        /// </summary>
        public static string GetShortName(UnitType unitType)
        {
            switch (unitType)
            {
                case UnitType.kg: return Localization.Resources.KilogramsShort;
                case UnitType.g: return Localization.Resources.GramsShort;
                case UnitType.mg: return Localization.Resources.MilligramsShort;
                case UnitType.l: return Localization.Resources.LitersShort;
                case UnitType.ml: return Localization.Resources.MillilitersShort;
                case UnitType.tbs: return Localization.Resources.TablespoonShort;
				case UnitType.ts: return Localization.Resources.TeaspoonShort;
                case UnitType.Pinch: return Localization.Resources.Pinch;
                case UnitType.Slice: return Localization.Resources.Slice;
				case UnitType.Package: return Localization.Resources.Package;
				case UnitType.cm: return Localization.Resources.Centimeters;
				case UnitType.Bunch: return Localization.Resources.Bunch;
				case UnitType.Piece: return Localization.Resources.Piece;
                case UnitType.Cup: return Localization.Resources.Cup;
                case UnitType.Can: return Localization.Resources.Can;
                case UnitType.Leave: return Localization.Resources.Leaves;
                case UnitType.Ounce: return Localization.Resources.Ounces;
                case UnitType.Pound: return Localization.Resources.Pound;
                case UnitType.Inches: return Localization.Resources.Inches;
                case UnitType.Gallon: return Localization.Resources.Gallon;
                case UnitType.Quart: return Localization.Resources.Quart;
                case UnitType.Pint: return Localization.Resources.Pint;
                case UnitType.FluidOunce: return Localization.Resources.FluidOunce;
            }
            return String.Empty;
        }
    }
}
