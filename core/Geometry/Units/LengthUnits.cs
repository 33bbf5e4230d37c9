/*
 * Names the length units a length can be given in. No conversion factors are attached to these
 * values.
 */
namespace STUDIO.Core.Geometry.Units;

public enum LengthUnits
{
    Inch,
    Foot,
    Meter,
    Decimeter,
    Centimeter,
    Millimeter,
    Angstrom,
    Nanometer,
    Micron,
    Dekameter,
    Hectometer,
    Kilometer,
    Megameter,
    Gigameter,
    Microinch,
    Mil,
    Yard,
    Mile,
    NauticalMile,
    AstronomicalUnit,
    LightYear,
    Parsec
}
