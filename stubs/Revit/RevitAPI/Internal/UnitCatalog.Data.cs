// Stand-in for the Revit API (internal machinery): the unit and spec table (see UnitCatalog.cs). Each unit is
// given by its size in SI units and the power of metres it contains; internal values use feet for metres.
using System;

namespace Autodesk.Revit.Internal
{
    internal static partial class UnitCatalog
    {
        private const double Ft = 0.3048;                 // m per foot
        private const double In = 0.0254;                 // m per inch
        private const double Lb = 0.45359237;             // kg per pound (mass)
        private const double Lbf = 4.4482216152605;       // N per pound-force
        private const double Kip = 1000 * Lbf;            // N per kip
        private const double Kgf = 9.80665;               // N per kilogram-force
        private const double Btu = 1055.05585262;         // J per British thermal unit
        private const double Cal = 4.1868;                // J per calorie
        private const double Gal = 3.785411784e-3;        // m³ per US gallon
        private const double Hp = 745.69987158227022;     // W per horsepower
        private const double TonRefrigeration = 12000 * Btu / 3600; // W
        private const double Mile = 1609.344;             // m per mile
        private const double Deg = Math.PI / 180;         // rad per degree

        private static void Fill()
        {
            Q("length", "Millimeters", "FeetFractionalInches");
            SI("length", "Meters", 1, 1, "m");
            SI("length", "Decimeters", 0.1, 1, "dm");
            SI("length", "Centimeters", 0.01, 1, "cm");
            SI("length", "Millimeters", 0.001, 1, "mm");
            SI("length", "MetersCentimeters", 1, 1, "m");
            SI("length", "Feet", Ft, 1, "'");
            SI("length", "FeetFractionalInches", Ft, 1, "'");
            SI("length", "Inches", In, 1, "\"");
            SI("length", "FractionalInches", In, 1, "\"");
            S("length", "Length", "SheetLength", "DecimalSheetLength", "DuctSize", "PipeSize", "CableTraySize", "ConduitSize", "WireDiameter",
              "DuctInsulationThickness", "DuctLiningThickness", "PipeInsulationThickness", "PipeDimension", "BarDiameter", "CrackWidth",
              "Displacement", "ReinforcementCover", "ReinforcementLength", "ReinforcementSpacing", "SectionDimension", "SectionProperty",
              "Stationing", "HvacRoughness", "PipingRoughness");

            Q("area", "SquareMeters", "SquareFeet");
            SI("area", "SquareMeters", 1, 2, "m²");
            SI("area", "SquareCentimeters", 1e-4, 2, "cm²");
            SI("area", "SquareMillimeters", 1e-6, 2, "mm²");
            SI("area", "SquareFeet", Ft * Ft, 2, "SF");
            SI("area", "SquareInches", In * In, 2, "in²");
            SI("area", "Acres", 4046.8564224, 2, "acres");
            SI("area", "Hectares", 1e4, 2, "hectares");
            S("area", "Area", "CrossSection", "ReinforcementArea", "SectionArea");

            Q("volume", "CubicMeters", "CubicFeet");
            SI("volume", "CubicMeters", 1, 3, "m³");
            SI("volume", "CubicCentimeters", 1e-6, 3, "cm³");
            SI("volume", "CubicMillimeters", 1e-9, 3, "mm³");
            SI("volume", "Liters", 1e-3, 3, "L");
            SI("volume", "CubicFeet", Ft * Ft * Ft, 3, "CF");
            SI("volume", "CubicInches", In * In * In, 3, "in³");
            SI("volume", "CubicYards", Math.Pow(3 * Ft, 3), 3, "CY");
            SI("volume", "UsGallons", Gal, 3, "gal");
            S("volume", "Volume", "PipingVolume", "ReinforcementVolume", "SectionModulus");

            Q("angle", "Degrees", "Degrees");
            SI("angle", "Degrees", Deg, 0, "°");
            SI("angle", "DegreesMinutes", Deg, 0, "°");
            SI("angle", "Radians", 1, 0, "rad");
            SI("angle", "Gradians", Math.PI / 200, 0, "grad");
            S("angle", "Angle", "SiteAngle", "Rotation", "RotationAngle");

            Q("number", "General", "General");
            SI("number", "General", 1, 0, "");
            SI("number", "Fixed", 1, 0, "");
            SI("number", "Custom", 1, 0, "");
            SI("number", "Percentage", 0.01, 0, "%");
            SI("number", "PerMille", 0.001, 0, "‰");
            S("number", "Number", "Custom", "Factor", "DemandFactor");

            Q("currency", "Currency", "Currency");
            SI("currency", "Currency", 1, 0, "");
            S("currency", "Currency");

            Q("slope", "Percentage", "RiseDividedBy12Inches");
            Also("slope", "Percentage", "PerMille");
            SI("slope", "RiseDividedBy12Inches", 1.0 / 12, 0, "\"/12\"");
            SI("slope", "RiseDividedBy1Foot", 1.0 / 12, 0, "\"/1'");
            SI("slope", "RiseDividedBy1000Millimeters", 1.0 / 1000, 0, "mm/1000mm");
            SI("slope", "RiseDividedBy120Inches", 1.0 / 120, 0, "\"/120\"");
            SI("slope", "RiseDividedBy10Feet", 1.0 / 120, 0, "\"/10'");
            SI("slope", "RatioTo10", 1.0 / 10, 0, ":10");
            SI("slope", "RatioTo12", 1.0 / 12, 0, ":12");
            F("slope", "OneToRatio", v => 1 / v, r => 1 / r, "1:");
            F("slope", "SlopeDegrees", v => Math.Tan(v * Deg), r => Math.Atan(r) / Deg, "°");
            S("slope", "Slope", "HvacSlope", "PipingSlope");

            Q("density", "KilogramsPerCubicMeter", "PoundsMassPerCubicFoot");
            SI("density", "KilogramsPerCubicMeter", 1, -3, "kg/m³");
            SI("density", "PoundsMassPerCubicFoot", Lb / Math.Pow(Ft, 3), -3, "lb/ft³");
            SI("density", "PoundsMassPerCubicInch", Lb / Math.Pow(In, 3), -3, "lb/in³");
            S("density", "HvacDensity", "PipingDensity", "MassDensity");

            Q("energy", "Joules", "BritishThermalUnits");
            SI("energy", "Joules", 1, 2, "J");
            SI("energy", "Kilojoules", 1000, 2, "kJ");
            SI("energy", "Calories", Cal, 2, "cal");
            SI("energy", "Kilocalories", 1000 * Cal, 2, "kcal");
            SI("energy", "KilowattHours", 3.6e6, 2, "kWh");
            SI("energy", "BritishThermalUnits", Btu, 2, "BTU");
            SI("energy", "Therms", 1e5 * Btu, 2, "therm");
            S("energy", "HvacEnergy", "Energy");

            Q("power", "Watts", "BritishThermalUnitsPerHour");
            SI("power", "Watts", 1, 2, "W");
            SI("power", "Kilowatts", 1000, 2, "kW");
            SI("power", "BritishThermalUnitsPerSecond", Btu, 2, "BTU/s");
            SI("power", "BritishThermalUnitsPerHour", Btu / 3600, 2, "BTU/h");
            SI("power", "CaloriesPerSecond", Cal, 2, "cal/s");
            SI("power", "KilocaloriesPerSecond", 1000 * Cal, 2, "kcal/s");
            SI("power", "Horsepower", Hp, 2, "hp");
            SI("power", "TonsOfRefrigeration", TonRefrigeration, 2, "ton");
            S("power", "HvacPower", "HeatGain", "ElectricalPower", "CoolingLoad", "HeatingLoad", "Wattage");

            Q("powerPerArea", "WattsPerSquareMeter", "BritishThermalUnitsPerHourSquareFoot");
            SI("powerPerArea", "WattsPerSquareMeter", 1, 0, "W/m²");
            SI("powerPerArea", "WattsPerSquareFoot", 1 / (Ft * Ft), 0, "W/ft²");
            SI("powerPerArea", "BritishThermalUnitsPerHourSquareFoot", Btu / 3600 / (Ft * Ft), 0, "BTU/(h·ft²)");
            S("powerPerArea", "HvacPowerDensity", "ElectricalPowerDensity", "CoolingLoadDividedByArea", "HeatingLoadDividedByArea");

            Q("powerPerVolume", "WattsPerCubicMeter", "BritishThermalUnitsPerHourCubicFoot");
            SI("powerPerVolume", "WattsPerCubicMeter", 1, -1, "W/m³");
            SI("powerPerVolume", "WattsPerCubicFoot", 1 / Math.Pow(Ft, 3), -1, "W/ft³");
            SI("powerPerVolume", "BritishThermalUnitsPerHourCubicFoot", Btu / 3600 / Math.Pow(Ft, 3), -1, "BTU/(h·ft³)");
            S("powerPerVolume", "CoolingLoadDividedByVolume", "HeatingLoadDividedByVolume");

            Q("pressure", "Pascals", "InchesOfWater60DegreesFahrenheit");
            SI("pressure", "Pascals", 1, -1, "Pa");
            SI("pressure", "Kilopascals", 1e3, -1, "kPa");
            SI("pressure", "Megapascals", 1e6, -1, "MPa");
            SI("pressure", "PoundsForcePerSquareInch", Lbf / (In * In), -1, "psi");
            SI("pressure", "InchesOfWater60DegreesFahrenheit", 248.84, -1, "in-wg");
            SI("pressure", "InchesOfMercury32DegreesFahrenheit", 3386.389, -1, "inHg");
            SI("pressure", "MillimetersOfMercury", 133.322387415, -1, "mmHg");
            SI("pressure", "Atmospheres", 101325, -1, "atm");
            SI("pressure", "Bars", 1e5, -1, "bar");
            SI("pressure", "FeetOfWater39_2DegreesFahrenheit", 2988.98, -1, "ftH2O");
            S("pressure", "HvacPressure", "PipingPressure");

            Q("stress", "NewtonsPerSquareMillimeter", "KipsPerSquareInch");
            SI("stress", "NewtonsPerSquareMeter", 1, -1, "N/m²");
            SI("stress", "DekanewtonsPerSquareMeter", 10, -1, "daN/m²");
            SI("stress", "KilonewtonsPerSquareMeter", 1e3, -1, "kN/m²");
            SI("stress", "MeganewtonsPerSquareMeter", 1e6, -1, "MN/m²");
            SI("stress", "NewtonsPerSquareMillimeter", 1e6, -1, "N/mm²");
            SI("stress", "KilonewtonsPerSquareCentimeter", 1e7, -1, "kN/cm²");
            SI("stress", "KilonewtonsPerSquareMillimeter", 1e9, -1, "kN/mm²");
            SI("stress", "KipsPerSquareInch", Kip / (In * In), -1, "ksi");
            SI("stress", "KipsPerSquareFoot", Kip / (Ft * Ft), -1, "ksf");
            SI("stress", "KilogramsForcePerSquareMeter", Kgf, -1, "kgf/m²");
            SI("stress", "TonnesForcePerSquareMeter", 1000 * Kgf, -1, "Tf/m²");
            SI("stress", "PoundsForcePerSquareFoot", Lbf / (Ft * Ft), -1, "psf");
            Also("stress", "Pascals", "Kilopascals", "Megapascals", "PoundsForcePerSquareInch");
            Also("areaForce", "NewtonsPerSquareMeter", "DekanewtonsPerSquareMeter", "KilonewtonsPerSquareMeter", "MeganewtonsPerSquareMeter",
                 "KipsPerSquareFoot", "KilogramsForcePerSquareMeter", "TonnesForcePerSquareMeter", "PoundsForcePerSquareFoot", "Pascals", "Kilopascals");
            Q("areaForce", "KilonewtonsPerSquareMeter", "KipsPerSquareFoot");
            Also("lineSpring", "NewtonsPerSquareMeter", "KilonewtonsPerSquareMeter", "KipsPerSquareFoot");
            Q("lineSpring", "KilonewtonsPerSquareMeter", "KipsPerSquareFoot");
            S("stress", "Stress");
            S("areaForce", "AreaForce");
            S("lineSpring", "LineSpringCoefficient");

            Q("friction", "PascalsPerMeter", "InchesOfWater60DegreesFahrenheitPer100Feet");
            SI("friction", "PascalsPerMeter", 1, -2, "Pa/m");
            SI("friction", "InchesOfWater60DegreesFahrenheitPer100Feet", 248.84 / (100 * Ft), -2, "in-wg/100ft");
            SI("friction", "FeetOfWater39_2DegreesFahrenheitPer100Feet", 2988.98 / (100 * Ft), -2, "ftH2O/100ft");
            S("friction", "HvacFriction", "PipingFriction");

            Q("temperature", "Celsius", "Fahrenheit");
            SI("temperature", "Kelvin", 1, 0, "K");
            SI("temperature", "Celsius", 1, 0, "°C", 273.15);
            SI("temperature", "Fahrenheit", 5.0 / 9, 0, "°F", 459.67);
            SI("temperature", "Rankine", 5.0 / 9, 0, "°R");
            S("temperature", "HvacTemperature", "PipingTemperature", "ElectricalTemperature", "ColorTemperature");

            Q("temperatureInterval", "CelsiusInterval", "FahrenheitInterval");
            SI("temperatureInterval", "KelvinInterval", 1, 0, "K");
            SI("temperatureInterval", "CelsiusInterval", 1, 0, "°C");
            SI("temperatureInterval", "FahrenheitInterval", 5.0 / 9, 0, "°F");
            SI("temperatureInterval", "RankineInterval", 5.0 / 9, 0, "°R");
            S("temperatureInterval", "HvacTemperatureDifference", "PipingTemperatureDifference", "ElectricalTemperatureDifference");

            Q("velocity", "MetersPerSecond", "FeetPerMinute");
            SI("velocity", "MetersPerSecond", 1, 1, "m/s");
            SI("velocity", "FeetPerMinute", Ft / 60, 1, "FPM");
            SI("velocity", "FeetPerSecond", Ft, 1, "ft/s");
            SI("velocity", "CentimetersPerMinute", 0.01 / 60, 1, "cm/min");
            SI("velocity", "KilometersPerHour", 1000.0 / 3600, 1, "km/h");
            SI("velocity", "MilesPerHour", Mile / 3600, 1, "mph");
            S("velocity", "HvacVelocity", "PipingVelocity", "StructuralVelocity", "Speed");

            Q("flow", "LitersPerSecond", "CubicFeetPerMinute");
            SI("flow", "CubicMetersPerSecond", 1, 3, "m³/s");
            SI("flow", "CubicMetersPerHour", 1.0 / 3600, 3, "m³/h");
            SI("flow", "LitersPerSecond", 1e-3, 3, "L/s");
            SI("flow", "LitersPerMinute", 1e-3 / 60, 3, "L/min");
            SI("flow", "CubicFeetPerMinute", Math.Pow(Ft, 3) / 60, 3, "CFM");
            SI("flow", "UsGallonsPerMinute", Gal / 60, 3, "GPM");
            SI("flow", "UsGallonsPerHour", Gal / 3600, 3, "GPH");
            S("flow", "AirFlow", "Flow");

            Q("flowPerArea", "LitersPerSecondSquareMeter", "CubicFeetPerMinuteSquareFoot");
            SI("flowPerArea", "LitersPerSecondSquareMeter", 1e-3, 1, "L/(s·m²)");
            SI("flowPerArea", "CubicFeetPerMinuteSquareFoot", Ft / 60, 1, "CFM/SF");
            S("flowPerArea", "AirFlowDensity");

            Q("flowPerVolume", "LitersPerSecondCubicMeter", "CubicFeetPerMinuteCubicFoot");
            SI("flowPerVolume", "LitersPerSecondCubicMeter", 1e-3, 0, "L/(s·m³)");
            SI("flowPerVolume", "CubicFeetPerMinuteCubicFoot", 1.0 / 60, 0, "CFM/CF");
            S("flowPerVolume", "AirFlowDividedByVolume");

            Q("flowPerPower", "LitersPerSecondKilowatt", "CubicFeetPerMinuteTonOfRefrigeration");
            SI("flowPerPower", "LitersPerSecondKilowatt", 1e-6, 1, "L/(s·kW)");
            SI("flowPerPower", "CubicFeetPerMinuteTonOfRefrigeration", Math.Pow(Ft, 3) / 60 / TonRefrigeration, 1, "CFM/ton");
            S("flowPerPower", "AirFlowDividedByCoolingLoad");

            Q("areaPerPower", "SquareMetersPerKilowatt", "SquareFeetPerTonOfRefrigeration");
            SI("areaPerPower", "SquareMetersPerKilowatt", 1e-3, 0, "m²/kW");
            SI("areaPerPower", "SquareFeetPerTonOfRefrigeration", Ft * Ft / TonRefrigeration, 0, "SF/ton");
            SI("areaPerPower", "SquareFeetPer1000BritishThermalUnitsPerHour", Ft * Ft / (1000 * Btu / 3600), 0, "SF/MBH");
            S("areaPerPower", "AreaDividedByCoolingLoad", "AreaDividedByHeatingLoad");

            Q("current", "Amperes", "Amperes");
            SI("current", "Amperes", 1, 0, "A");
            SI("current", "Kiloamperes", 1000, 0, "kA");
            SI("current", "Milliamperes", 0.001, 0, "mA");
            S("current", "Current");

            Q("potential", "Volts", "Volts");
            SI("potential", "Volts", 1, 2, "V");
            SI("potential", "Kilovolts", 1000, 2, "kV");
            SI("potential", "Millivolts", 0.001, 2, "mV");
            S("potential", "ElectricalPotential");

            Q("frequency", "Hertz", "Hertz");
            SI("frequency", "Hertz", 1, 0, "Hz");
            SI("frequency", "CyclesPerSecond", 1, 0, "cps");
            S("frequency", "ElectricalFrequency", "StructuralFrequency");

            Q("illuminance", "Lux", "Footcandles");
            SI("illuminance", "Lux", 1, -2, "lx");
            SI("illuminance", "Footcandles", 1 / (Ft * Ft), -2, "fc");
            S("illuminance", "Illuminance");

            Q("luminance", "CandelasPerSquareMeter", "Footlamberts");
            SI("luminance", "CandelasPerSquareMeter", 1, -2, "cd/m²");
            SI("luminance", "Footlamberts", 1 / Math.PI / (Ft * Ft), -2, "fL");
            S("luminance", "Luminance");

            Q("luminousIntensity", "Candelas", "Candelas");
            SI("luminousIntensity", "Candelas", 1, 0, "cd");
            S("luminousIntensity", "LuminousIntensity");

            Q("luminousFlux", "Lumens", "Lumens");
            SI("luminousFlux", "Lumens", 1, 0, "lm");
            S("luminousFlux", "LuminousFlux");

            Q("efficacy", "LumensPerWatt", "LumensPerWatt");
            SI("efficacy", "LumensPerWatt", 1, -2, "lm/W");
            S("efficacy", "Efficacy");

            Q("apparentPower", "VoltAmperes", "VoltAmperes");
            SI("apparentPower", "VoltAmperes", 1, 2, "VA");
            SI("apparentPower", "KilovoltAmperes", 1000, 2, "kVA");
            S("apparentPower", "ApparentPower");

            Q("force", "Kilonewtons", "Kips");
            SI("force", "Newtons", 1, 1, "N");
            SI("force", "Dekanewtons", 10, 1, "daN");
            SI("force", "Kilonewtons", 1000, 1, "kN");
            SI("force", "Meganewtons", 1e6, 1, "MN");
            SI("force", "Kips", Kip, 1, "kip");
            SI("force", "KilogramsForce", Kgf, 1, "kgf");
            SI("force", "TonnesForce", 1000 * Kgf, 1, "Tf");
            SI("force", "PoundsForce", Lbf, 1, "lbf");
            SI("force", "UsTonnesForce", 2000 * Lbf, 1, "tonsf");
            S("force", "Force", "Weight");

            Q("linearForce", "KilonewtonsPerMeter", "KipsPerFoot");
            SI("linearForce", "NewtonsPerMeter", 1, 0, "N/m");
            SI("linearForce", "DekanewtonsPerMeter", 10, 0, "daN/m");
            SI("linearForce", "KilonewtonsPerMeter", 1000, 0, "kN/m");
            SI("linearForce", "MeganewtonsPerMeter", 1e6, 0, "MN/m");
            SI("linearForce", "KipsPerFoot", Kip / Ft, 0, "kip/ft");
            SI("linearForce", "KipsPerInch", Kip / In, 0, "kip/in");
            SI("linearForce", "KilogramsForcePerMeter", Kgf, 0, "kgf/m");
            SI("linearForce", "TonnesForcePerMeter", 1000 * Kgf, 0, "Tf/m");
            SI("linearForce", "PoundsForcePerFoot", Lbf / Ft, 0, "lbf/ft");
            S("linearForce", "LinearForce", "WeightPerUnitLength", "PointSpringCoefficient");

            Q("unitWeight", "KilonewtonsPerCubicMeter", "PoundsForcePerCubicFoot");
            SI("unitWeight", "KilonewtonsPerCubicMeter", 1000, -2, "kN/m³");
            SI("unitWeight", "PoundsForcePerCubicFoot", Lbf / Math.Pow(Ft, 3), -2, "lbf/ft³");
            SI("unitWeight", "KipsPerCubicInch", Kip / Math.Pow(In, 3), -2, "kip/in³");
            SI("unitWeight", "KipsPerCubicFoot", Kip / Math.Pow(Ft, 3), -2, "kip/ft³");
            S("unitWeight", "UnitWeight");

            Q("moment", "KilonewtonMeters", "KipFeet");
            SI("moment", "NewtonMeters", 1, 2, "N·m");
            SI("moment", "DekanewtonMeters", 10, 2, "daN·m");
            SI("moment", "KilonewtonMeters", 1000, 2, "kN·m");
            SI("moment", "MeganewtonMeters", 1e6, 2, "MN·m");
            SI("moment", "KipFeet", Kip * Ft, 2, "kip·ft");
            SI("moment", "KilogramForceMeters", Kgf, 2, "kgf·m");
            SI("moment", "TonneForceMeters", 1000 * Kgf, 2, "Tf·m");
            SI("moment", "PoundForceFeet", Lbf * Ft, 2, "lbf·ft");
            S("moment", "Moment");

            Q("linearMoment", "KilonewtonMetersPerMeter", "KipFeetPerFoot");
            SI("linearMoment", "NewtonMetersPerMeter", 1, 1, "N·m/m");
            SI("linearMoment", "DekanewtonMetersPerMeter", 10, 1, "daN·m/m");
            SI("linearMoment", "KilonewtonMetersPerMeter", 1000, 1, "kN·m/m");
            SI("linearMoment", "MeganewtonMetersPerMeter", 1e6, 1, "MN·m/m");
            SI("linearMoment", "KipFeetPerFoot", Kip, 1, "kip·ft/ft");
            SI("linearMoment", "KilogramForceMetersPerMeter", Kgf, 1, "kgf·m/m");
            SI("linearMoment", "TonneForceMetersPerMeter", 1000 * Kgf, 1, "Tf·m/m");
            SI("linearMoment", "PoundForceFeetPerFoot", Lbf, 1, "lbf·ft/ft");
            S("linearMoment", "LinearMoment", "LinearMomentScale");

            Q("rotationalSpring", "KilonewtonMetersPerDegree", "KipFeetPerDegree");
            SI("rotationalSpring", "KilonewtonMetersPerDegree", 1000 / Deg, 2, "kN·m/°");
            SI("rotationalSpring", "KipFeetPerDegree", Kip * Ft / Deg, 2, "kip·ft/°");
            S("rotationalSpring", "RotationalPointSpringCoefficient");

            Q("rotationalLineSpring", "KilonewtonMetersPerDegreePerMeter", "KipFeetPerDegreePerFoot");
            SI("rotationalLineSpring", "KilonewtonMetersPerDegreePerMeter", 1000 / Deg, 1, "kN·m/°/m");
            SI("rotationalLineSpring", "KipFeetPerDegreePerFoot", Kip / Deg, 1, "kip·ft/°/ft");
            S("rotationalLineSpring", "RotationalLineSpringCoefficient");

            Q("forceScale", "MetersPerKilonewton", "FeetPerKip");
            SI("forceScale", "MetersPerKilonewton", 1e-3, 0, "m/kN");
            SI("forceScale", "FeetPerKip", Ft / Kip, 0, "ft/kip");
            S("forceScale", "ForceScale");

            Q("linearForceScale", "SquareMetersPerKilonewton", "SquareFeetPerKip");
            SI("linearForceScale", "SquareMetersPerKilonewton", 1e-3, 1, "m²/kN");
            SI("linearForceScale", "SquareFeetPerKip", Ft * Ft / Kip, 1, "ft²/kip");
            S("linearForceScale", "LinearForceScale");

            Q("areaForceScale", "CubicMetersPerKilonewton", "CubicFeetPerKip");
            SI("areaForceScale", "CubicMetersPerKilonewton", 1e-3, 2, "m³/kN");
            SI("areaForceScale", "CubicFeetPerKip", Math.Pow(Ft, 3) / Kip, 2, "ft³/kip");
            S("areaForceScale", "AreaForceScale");

            Q("momentScale", "InverseKilonewtons", "InverseKips");
            SI("momentScale", "InverseKilonewtons", 1e-3, -1, "1/kN");
            SI("momentScale", "InverseKips", 1 / Kip, -1, "1/kip");
            S("momentScale", "MomentScale");

            Q("viscosity", "PascalSeconds", "PoundsMassPerFootSecond");
            SI("viscosity", "PascalSeconds", 1, -1, "Pa·s");
            SI("viscosity", "Centipoises", 1e-3, -1, "cP");
            SI("viscosity", "PoundsMassPerFootSecond", Lb / Ft, -1, "lb/(ft·s)");
            SI("viscosity", "PoundsMassPerFootHour", Lb / Ft / 3600, -1, "lb/(ft·h)");
            S("viscosity", "HvacViscosity", "PipingViscosity");

            Q("thermalExpansion", "InverseDegreesCelsius", "InverseDegreesFahrenheit");
            SI("thermalExpansion", "InverseDegreesCelsius", 1, 0, "1/°C");
            SI("thermalExpansion", "InverseDegreesFahrenheit", 9.0 / 5, 0, "1/°F");
            SI("thermalExpansion", "MicrometersPerMeterDegreeCelsius", 1e-6, 0, "µm/(m·°C)");
            SI("thermalExpansion", "MicroinchesPerInchDegreeFahrenheit", 1e-6 * 9 / 5, 0, "µin/(in·°F)");
            S("thermalExpansion", "ThermalExpansionCoefficient");

            Q("heatTransfer", "WattsPerSquareMeterKelvin", "BritishThermalUnitsPerHourSquareFootDegreeFahrenheit");
            SI("heatTransfer", "WattsPerSquareMeterKelvin", 1, 0, "W/(m²·K)");
            SI("heatTransfer", "BritishThermalUnitsPerHourSquareFootDegreeFahrenheit", Btu / 3600 / (Ft * Ft) * 9 / 5, 0, "BTU/(h·ft²·°F)");
            S("heatTransfer", "HeatTransferCoefficient");

            Q("thermalResistance", "SquareMeterKelvinsPerWatt", "HourSquareFootDegreesFahrenheitPerBritishThermalUnit");
            SI("thermalResistance", "SquareMeterKelvinsPerWatt", 1, 0, "(m²·K)/W");
            SI("thermalResistance", "HourSquareFootDegreesFahrenheitPerBritishThermalUnit", 1 / (Btu / 3600 / (Ft * Ft) * 9 / 5), 0, "(h·ft²·°F)/BTU");
            S("thermalResistance", "ThermalResistance");

            Q("thermalMass", "KilojoulesPerKelvin", "BritishThermalUnitsPerDegreeFahrenheit");
            SI("thermalMass", "JoulesPerKelvin", 1, 2, "J/K");
            SI("thermalMass", "KilojoulesPerKelvin", 1000, 2, "kJ/K");
            SI("thermalMass", "BritishThermalUnitsPerDegreeFahrenheit", Btu * 9 / 5, 2, "BTU/°F");
            S("thermalMass", "ThermalMass");

            // HeatCapacityPerArea is filed under the plain number group, whose units are only
            // dimensionless ones such as General, Percentage and PerMille. Revit gives that spec
            // its own heat-capacity-per-area units instead.
            S("number", "HeatCapacityPerArea");

            Q("thermalConductivity", "WattsPerMeterKelvin", "BritishThermalUnitsPerHourFootDegreeFahrenheit");
            SI("thermalConductivity", "WattsPerMeterKelvin", 1, 1, "W/(m·K)");
            SI("thermalConductivity", "BritishThermalUnitsPerHourFootDegreeFahrenheit", Btu / 3600 / Ft * 9 / 5, 1, "BTU/(h·ft·°F)");
            S("thermalConductivity", "ThermalConductivity");

            Q("specificHeat", "JoulesPerKilogramDegreeCelsius", "BritishThermalUnitsPerPoundDegreeFahrenheit");
            SI("specificHeat", "JoulesPerKilogramDegreeCelsius", 1, 2, "J/(kg·°C)");
            SI("specificHeat", "JoulesPerGramDegreeCelsius", 1000, 2, "J/(g·°C)");
            SI("specificHeat", "BritishThermalUnitsPerPoundDegreeFahrenheit", Btu / Lb * 9 / 5, 2, "BTU/(lb·°F)");
            S("specificHeat", "SpecificHeat");

            Q("specificEnergy", "JoulesPerGram", "BritishThermalUnitsPerPound");
            SI("specificEnergy", "JoulesPerGram", 1000, 2, "J/g");
            SI("specificEnergy", "BritishThermalUnitsPerPound", Btu / Lb, 2, "BTU/lb");
            S("specificEnergy", "SpecificHeatOfVaporization");

            Q("permeability", "NanogramsPerPascalSecondSquareMeter", "GrainsPerHourSquareFootInchMercury");
            SI("permeability", "NanogramsPerPascalSecondSquareMeter", 1e-12, -1, "ng/(Pa·s·m²)");
            SI("permeability", "GrainsPerHourSquareFootInchMercury", 64.79891e-6 / 3600 / (Ft * Ft) / 3386.389, -1, "gr/(h·ft²·inHg)");
            S("permeability", "Permeability");

            Q("resistivity", "OhmMeters", "OhmMeters");
            SI("resistivity", "OhmMeters", 1, 3, "Ω·m");
            S("resistivity", "ElectricalResistivity");

            Q("mass", "Kilograms", "PoundsMass");
            SI("mass", "Kilograms", 1, 0, "kg");
            SI("mass", "Tonnes", 1000, 0, "t");
            SI("mass", "PoundsMass", Lb, 0, "lb");
            SI("mass", "UsTonnesMass", 2000 * Lb, 0, "tons");
            S("mass", "Mass", "PipingMass");

            Q("massPerLength", "KilogramsPerMeter", "PoundsMassPerFoot");
            SI("massPerLength", "KilogramsPerMeter", 1, -1, "kg/m");
            SI("massPerLength", "PoundsMassPerFoot", Lb / Ft, -1, "lb/ft");
            S("massPerLength", "MassPerUnitLength", "PipeMassPerUnitLength");

            Q("massPerArea", "KilogramsPerSquareMeter", "PoundsMassPerSquareFoot");
            SI("massPerArea", "KilogramsPerSquareMeter", 1, -2, "kg/m²");
            SI("massPerArea", "PoundsMassPerSquareFoot", Lb / (Ft * Ft), -2, "lb/ft²");
            S("massPerArea", "MassPerUnitArea");

            Q("acceleration", "MetersPerSecondSquared", "FeetPerSecondSquared");
            SI("acceleration", "MetersPerSecondSquared", 1, 1, "m/s²");
            SI("acceleration", "KilometersPerSecondSquared", 1000, 1, "km/s²");
            SI("acceleration", "InchesPerSecondSquared", In, 1, "in/s²");
            SI("acceleration", "FeetPerSecondSquared", Ft, 1, "ft/s²");
            SI("acceleration", "MilesPerSecondSquared", Mile, 1, "mi/s²");
            S("acceleration", "Acceleration");

            Q("momentOfInertia", "CentimetersToTheFourthPower", "InchesToTheFourthPower");
            SI("momentOfInertia", "MetersToTheFourthPower", 1, 4, "m⁴");
            SI("momentOfInertia", "CentimetersToTheFourthPower", 1e-8, 4, "cm⁴");
            SI("momentOfInertia", "MillimetersToTheFourthPower", 1e-12, 4, "mm⁴");
            SI("momentOfInertia", "FeetToTheFourthPower", Math.Pow(Ft, 4), 4, "ft⁴");
            SI("momentOfInertia", "InchesToTheFourthPower", Math.Pow(In, 4), 4, "in⁴");
            S("momentOfInertia", "MomentOfInertia");

            Q("warping", "CentimetersToTheSixthPower", "InchesToTheSixthPower");
            SI("warping", "MetersToTheSixthPower", 1, 6, "m⁶");
            SI("warping", "CentimetersToTheSixthPower", 1e-12, 6, "cm⁶");
            SI("warping", "MillimetersToTheSixthPower", 1e-18, 6, "mm⁶");
            SI("warping", "FeetToTheSixthPower", Math.Pow(Ft, 6), 6, "ft⁶");
            SI("warping", "InchesToTheSixthPower", Math.Pow(In, 6), 6, "in⁶");
            S("warping", "WarpingConstant");

            Q("areaPerLength", "SquareMetersPerMeter", "SquareFeetPerFoot");
            SI("areaPerLength", "SquareMetersPerMeter", 1, 1, "m²/m");
            SI("areaPerLength", "SquareCentimetersPerMeter", 1e-4, 1, "cm²/m");
            SI("areaPerLength", "SquareMillimetersPerMeter", 1e-6, 1, "mm²/m");
            SI("areaPerLength", "SquareFeetPerFoot", Ft, 1, "ft²/ft");
            SI("areaPerLength", "SquareInchesPerFoot", In * In / Ft, 1, "in²/ft");
            S("areaPerLength", "SurfaceAreaPerUnitLength", "ReinforcementAreaPerUnitLength");

            Q("time", "Seconds", "Seconds");
            SI("time", "Milliseconds", 1e-3, 0, "ms");
            SI("time", "Seconds", 1, 0, "s");
            SI("time", "Minutes", 60, 0, "min");
            SI("time", "Hours", 3600, 0, "h");
            S("time", "Time", "Period");

            Q("angularVelocity", "RadiansPerSecond", "RadiansPerSecond");
            SI("angularVelocity", "RadiansPerSecond", 1, 0, "rad/s");
            S("angularVelocity", "Pulsation");
        }
    }
}
