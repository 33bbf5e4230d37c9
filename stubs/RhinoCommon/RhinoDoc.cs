// Stand-in for Rhino's RhinoCommon API (Rhino can't run here): the document and its units.
using Rhino.DocObjects;
using Rhino.DocObjects.Tables;

namespace Rhino
{
    public enum UnitSystem
    {
        None,
        Microns,
        Millimeters,
        Centimeters,
        Meters,
        Kilometers,
        Microinches,
        Mils,
        Inches,
        Feet,
        Miles,
        CustomUnits,
        Angstroms,
        Nanometers,
        Decimeters,
        Dekameters,
        Hectometers,
        Megameters,
        Gigameters,
        Yards,
        AstronomicalUnits,
        LightYears,
        Parsecs,
        NauticalMiles,
    }

    public class RhinoDoc
    {
        RhinoDoc()
        {
        }

        // Starts as a fresh headless document.
        public static RhinoDoc ActiveDoc { get; set; } = CreateHeadless(null);

        public ObjectTable Objects { get; } = new ObjectTable();
        public LayerTable Layers { get; } = new LayerTable();
        public LinetypeTable Linetypes { get; } = new LinetypeTable();
        public DimStyleTable DimStyles { get; } = new DimStyleTable();
        public HatchPatternTable HatchPatterns { get; } = new HatchPatternTable();
        public ViewTable Views { get; } = new ViewTable();
        public double ModelAbsoluteTolerance { get; set; } = 0.001;
        public double ModelAngleToleranceDegrees { get; set; } = 1;
        public UnitSystem ModelUnitSystem { get; set; } = UnitSystem.Millimeters;
        public UnitSystem PageUnitSystem { get; set; } = UnitSystem.Millimeters;

        public double ModelAngleToleranceRadians => ModelAngleToleranceDegrees * Math.PI / 180;

        // The template is not read: a new document holds layer "Default", dimension style "Default",
        // hatch pattern "Solid" and the model view "Perspective"; its linetype table starts empty.
        public static RhinoDoc CreateHeadless(string file3dmTemplatePath)
        {
            var doc = new RhinoDoc();
            doc.Layers.Add(new Layer { Name = "Default" });
            doc.DimStyles.Add(new DimensionStyle { Name = "Default" }, false);
            doc.HatchPatterns.Add(new HatchPattern { Name = "Solid" });
            return doc;
        }
    }

    internal static class UnitScale
    {
        internal static double Meters(UnitSystem units) => units switch
        {
            UnitSystem.Microns => 1e-6,
            UnitSystem.Millimeters => 1e-3,
            UnitSystem.Centimeters => 1e-2,
            UnitSystem.Kilometers => 1e3,
            UnitSystem.Microinches => 2.54e-8,
            UnitSystem.Mils => 2.54e-5,
            UnitSystem.Inches => 0.0254,
            UnitSystem.Feet => 0.3048,
            UnitSystem.Miles => 1609.344,
            UnitSystem.Angstroms => 1e-10,
            UnitSystem.Nanometers => 1e-9,
            UnitSystem.Decimeters => 0.1,
            UnitSystem.Dekameters => 10,
            UnitSystem.Hectometers => 100,
            UnitSystem.Megameters => 1e6,
            UnitSystem.Gigameters => 1e9,
            UnitSystem.Yards => 0.9144,
            UnitSystem.AstronomicalUnits => 1.495978707e11,
            UnitSystem.LightYears => 9.4607304725808e15,
            UnitSystem.Parsecs => 3.0856775814913673e16,
            UnitSystem.NauticalMiles => 1852,
            _ => 1,
        };
    }
}
