// Stand-in for the Revit API (lists generated from the names the providers and callers use): the ForgeTypeId catalogues (units, specs, parameters, groups) and the tables that tie the older enums to them.

using System.Collections.Generic;

namespace Autodesk.Revit.DB
{
    public static partial class UnitTypeId
    {
        /// <summary>
        /// Each identifier here is the bare schema name. Revit's own unit identifiers go on with a
        /// hyphen and a version suffix, so a TypeId string read from one of these properties
        /// differs from the one Revit gives for the same unit.
        /// </summary>
        public static ForgeTypeId Custom => new ForgeTypeId("autodesk.unit.unit:custom");
        public static ForgeTypeId Meters => new ForgeTypeId("autodesk.unit.unit:meters");
        public static ForgeTypeId Centimeters => new ForgeTypeId("autodesk.unit.unit:centimeters");
        public static ForgeTypeId Millimeters => new ForgeTypeId("autodesk.unit.unit:millimeters");
        public static ForgeTypeId Feet => new ForgeTypeId("autodesk.unit.unit:feet");
        public static ForgeTypeId FeetFractionalInches => new ForgeTypeId("autodesk.unit.unit:feetFractionalInches");
        public static ForgeTypeId FractionalInches => new ForgeTypeId("autodesk.unit.unit:fractionalInches");
        public static ForgeTypeId Inches => new ForgeTypeId("autodesk.unit.unit:inches");
        public static ForgeTypeId Acres => new ForgeTypeId("autodesk.unit.unit:acres");
        public static ForgeTypeId Hectares => new ForgeTypeId("autodesk.unit.unit:hectares");
        public static ForgeTypeId MetersCentimeters => new ForgeTypeId("autodesk.unit.unit:metersCentimeters");
        public static ForgeTypeId CubicYards => new ForgeTypeId("autodesk.unit.unit:cubicYards");
        public static ForgeTypeId SquareFeet => new ForgeTypeId("autodesk.unit.unit:squareFeet");
        public static ForgeTypeId SquareMeters => new ForgeTypeId("autodesk.unit.unit:squareMeters");
        public static ForgeTypeId CubicFeet => new ForgeTypeId("autodesk.unit.unit:cubicFeet");
        public static ForgeTypeId CubicMeters => new ForgeTypeId("autodesk.unit.unit:cubicMeters");
        public static ForgeTypeId Degrees => new ForgeTypeId("autodesk.unit.unit:degrees");
        public static ForgeTypeId DegreesMinutes => new ForgeTypeId("autodesk.unit.unit:degreesMinutes");
        public static ForgeTypeId General => new ForgeTypeId("autodesk.unit.unit:general");
        public static ForgeTypeId Fixed => new ForgeTypeId("autodesk.unit.unit:fixed");
        public static ForgeTypeId Percentage => new ForgeTypeId("autodesk.unit.unit:percentage");
        public static ForgeTypeId SquareInches => new ForgeTypeId("autodesk.unit.unit:squareInches");
        public static ForgeTypeId SquareCentimeters => new ForgeTypeId("autodesk.unit.unit:squareCentimeters");
        public static ForgeTypeId SquareMillimeters => new ForgeTypeId("autodesk.unit.unit:squareMillimeters");
        public static ForgeTypeId CubicInches => new ForgeTypeId("autodesk.unit.unit:cubicInches");
        public static ForgeTypeId CubicCentimeters => new ForgeTypeId("autodesk.unit.unit:cubicCentimeters");
        public static ForgeTypeId CubicMillimeters => new ForgeTypeId("autodesk.unit.unit:cubicMillimeters");
        public static ForgeTypeId Liters => new ForgeTypeId("autodesk.unit.unit:liters");
        public static ForgeTypeId UsGallons => new ForgeTypeId("autodesk.unit.unit:usGallons");
        public static ForgeTypeId KilogramsPerCubicMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsPerCubicMeter");
        public static ForgeTypeId PoundsMassPerCubicFoot => new ForgeTypeId("autodesk.unit.unit:poundsMassPerCubicFoot");
        public static ForgeTypeId PoundsMassPerCubicInch => new ForgeTypeId("autodesk.unit.unit:poundsMassPerCubicInch");
        public static ForgeTypeId BritishThermalUnits => new ForgeTypeId("autodesk.unit.unit:britishThermalUnits");
        public static ForgeTypeId Calories => new ForgeTypeId("autodesk.unit.unit:calories");
        public static ForgeTypeId Kilocalories => new ForgeTypeId("autodesk.unit.unit:kilocalories");
        public static ForgeTypeId Joules => new ForgeTypeId("autodesk.unit.unit:joules");
        public static ForgeTypeId KilowattHours => new ForgeTypeId("autodesk.unit.unit:kilowattHours");
        public static ForgeTypeId Therms => new ForgeTypeId("autodesk.unit.unit:therms");
        public static ForgeTypeId InchesOfWater60DegreesFahrenheitPer100Feet => new ForgeTypeId("autodesk.unit.unit:inchesOfWater60DegreesFahrenheitPer100Feet");
        public static ForgeTypeId PascalsPerMeter => new ForgeTypeId("autodesk.unit.unit:pascalsPerMeter");
        public static ForgeTypeId Watts => new ForgeTypeId("autodesk.unit.unit:watts");
        public static ForgeTypeId Kilowatts => new ForgeTypeId("autodesk.unit.unit:kilowatts");
        public static ForgeTypeId BritishThermalUnitsPerSecond => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerSecond");
        public static ForgeTypeId BritishThermalUnitsPerHour => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerHour");
        public static ForgeTypeId CaloriesPerSecond => new ForgeTypeId("autodesk.unit.unit:caloriesPerSecond");
        public static ForgeTypeId KilocaloriesPerSecond => new ForgeTypeId("autodesk.unit.unit:kilocaloriesPerSecond");
        public static ForgeTypeId WattsPerSquareFoot => new ForgeTypeId("autodesk.unit.unit:wattsPerSquareFoot");
        public static ForgeTypeId WattsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:wattsPerSquareMeter");
        public static ForgeTypeId InchesOfWater60DegreesFahrenheit => new ForgeTypeId("autodesk.unit.unit:inchesOfWater60DegreesFahrenheit");
        public static ForgeTypeId Pascals => new ForgeTypeId("autodesk.unit.unit:pascals");
        public static ForgeTypeId Kilopascals => new ForgeTypeId("autodesk.unit.unit:kilopascals");
        public static ForgeTypeId Megapascals => new ForgeTypeId("autodesk.unit.unit:megapascals");
        public static ForgeTypeId PoundsForcePerSquareInch => new ForgeTypeId("autodesk.unit.unit:poundsForcePerSquareInch");
        public static ForgeTypeId InchesOfMercury32DegreesFahrenheit => new ForgeTypeId("autodesk.unit.unit:inchesOfMercury32DegreesFahrenheit");
        public static ForgeTypeId MillimetersOfMercury => new ForgeTypeId("autodesk.unit.unit:millimetersOfMercury");
        public static ForgeTypeId Atmospheres => new ForgeTypeId("autodesk.unit.unit:atmospheres");
        public static ForgeTypeId Bars => new ForgeTypeId("autodesk.unit.unit:bars");
        public static ForgeTypeId Fahrenheit => new ForgeTypeId("autodesk.unit.unit:fahrenheit");
        public static ForgeTypeId Celsius => new ForgeTypeId("autodesk.unit.unit:celsius");
        public static ForgeTypeId Kelvin => new ForgeTypeId("autodesk.unit.unit:kelvin");
        public static ForgeTypeId Rankine => new ForgeTypeId("autodesk.unit.unit:rankine");
        public static ForgeTypeId FeetPerMinute => new ForgeTypeId("autodesk.unit.unit:feetPerMinute");
        public static ForgeTypeId MetersPerSecond => new ForgeTypeId("autodesk.unit.unit:metersPerSecond");
        public static ForgeTypeId CentimetersPerMinute => new ForgeTypeId("autodesk.unit.unit:centimetersPerMinute");
        public static ForgeTypeId CubicFeetPerMinute => new ForgeTypeId("autodesk.unit.unit:cubicFeetPerMinute");
        public static ForgeTypeId LitersPerSecond => new ForgeTypeId("autodesk.unit.unit:litersPerSecond");
        public static ForgeTypeId CubicMetersPerSecond => new ForgeTypeId("autodesk.unit.unit:cubicMetersPerSecond");
        public static ForgeTypeId CubicMetersPerHour => new ForgeTypeId("autodesk.unit.unit:cubicMetersPerHour");
        public static ForgeTypeId UsGallonsPerMinute => new ForgeTypeId("autodesk.unit.unit:usGallonsPerMinute");
        public static ForgeTypeId UsGallonsPerHour => new ForgeTypeId("autodesk.unit.unit:usGallonsPerHour");
        public static ForgeTypeId Amperes => new ForgeTypeId("autodesk.unit.unit:amperes");
        public static ForgeTypeId Kiloamperes => new ForgeTypeId("autodesk.unit.unit:kiloamperes");
        public static ForgeTypeId Milliamperes => new ForgeTypeId("autodesk.unit.unit:milliamperes");
        public static ForgeTypeId Volts => new ForgeTypeId("autodesk.unit.unit:volts");
        public static ForgeTypeId Kilovolts => new ForgeTypeId("autodesk.unit.unit:kilovolts");
        public static ForgeTypeId Millivolts => new ForgeTypeId("autodesk.unit.unit:millivolts");
        public static ForgeTypeId Hertz => new ForgeTypeId("autodesk.unit.unit:hertz");
        public static ForgeTypeId CyclesPerSecond => new ForgeTypeId("autodesk.unit.unit:cyclesPerSecond");
        public static ForgeTypeId Lux => new ForgeTypeId("autodesk.unit.unit:lux");
        public static ForgeTypeId Footcandles => new ForgeTypeId("autodesk.unit.unit:footcandles");
        public static ForgeTypeId Footlamberts => new ForgeTypeId("autodesk.unit.unit:footlamberts");
        public static ForgeTypeId CandelasPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:candelasPerSquareMeter");
        public static ForgeTypeId Candelas => new ForgeTypeId("autodesk.unit.unit:candelas");
        public static ForgeTypeId Lumens => new ForgeTypeId("autodesk.unit.unit:lumens");
        public static ForgeTypeId VoltAmperes => new ForgeTypeId("autodesk.unit.unit:voltAmperes");
        public static ForgeTypeId KilovoltAmperes => new ForgeTypeId("autodesk.unit.unit:kilovoltAmperes");
        public static ForgeTypeId Horsepower => new ForgeTypeId("autodesk.unit.unit:horsepower");
        public static ForgeTypeId Newtons => new ForgeTypeId("autodesk.unit.unit:newtons");
        public static ForgeTypeId Dekanewtons => new ForgeTypeId("autodesk.unit.unit:dekanewtons");
        public static ForgeTypeId Kilonewtons => new ForgeTypeId("autodesk.unit.unit:kilonewtons");
        public static ForgeTypeId Meganewtons => new ForgeTypeId("autodesk.unit.unit:meganewtons");
        public static ForgeTypeId Kips => new ForgeTypeId("autodesk.unit.unit:kips");
        public static ForgeTypeId KilogramsForce => new ForgeTypeId("autodesk.unit.unit:kilogramsForce");
        public static ForgeTypeId TonnesForce => new ForgeTypeId("autodesk.unit.unit:tonnesForce");
        public static ForgeTypeId PoundsForce => new ForgeTypeId("autodesk.unit.unit:poundsForce");
        public static ForgeTypeId NewtonsPerMeter => new ForgeTypeId("autodesk.unit.unit:newtonsPerMeter");
        public static ForgeTypeId DekanewtonsPerMeter => new ForgeTypeId("autodesk.unit.unit:dekanewtonsPerMeter");
        public static ForgeTypeId KilonewtonsPerMeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonsPerMeter");
        public static ForgeTypeId MeganewtonsPerMeter => new ForgeTypeId("autodesk.unit.unit:meganewtonsPerMeter");
        public static ForgeTypeId KipsPerFoot => new ForgeTypeId("autodesk.unit.unit:kipsPerFoot");
        public static ForgeTypeId KilogramsForcePerMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsForcePerMeter");
        public static ForgeTypeId TonnesForcePerMeter => new ForgeTypeId("autodesk.unit.unit:tonnesForcePerMeter");
        public static ForgeTypeId PoundsForcePerFoot => new ForgeTypeId("autodesk.unit.unit:poundsForcePerFoot");
        public static ForgeTypeId NewtonsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:newtonsPerSquareMeter");
        public static ForgeTypeId DekanewtonsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:dekanewtonsPerSquareMeter");
        public static ForgeTypeId KilonewtonsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonsPerSquareMeter");
        public static ForgeTypeId MeganewtonsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:meganewtonsPerSquareMeter");
        public static ForgeTypeId KipsPerSquareFoot => new ForgeTypeId("autodesk.unit.unit:kipsPerSquareFoot");
        public static ForgeTypeId KilogramsForcePerSquareMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsForcePerSquareMeter");
        public static ForgeTypeId TonnesForcePerSquareMeter => new ForgeTypeId("autodesk.unit.unit:tonnesForcePerSquareMeter");
        public static ForgeTypeId PoundsForcePerSquareFoot => new ForgeTypeId("autodesk.unit.unit:poundsForcePerSquareFoot");
        public static ForgeTypeId NewtonMeters => new ForgeTypeId("autodesk.unit.unit:newtonMeters");
        public static ForgeTypeId DekanewtonMeters => new ForgeTypeId("autodesk.unit.unit:dekanewtonMeters");
        public static ForgeTypeId KilonewtonMeters => new ForgeTypeId("autodesk.unit.unit:kilonewtonMeters");
        public static ForgeTypeId MeganewtonMeters => new ForgeTypeId("autodesk.unit.unit:meganewtonMeters");
        public static ForgeTypeId KipFeet => new ForgeTypeId("autodesk.unit.unit:kipFeet");
        public static ForgeTypeId KilogramForceMeters => new ForgeTypeId("autodesk.unit.unit:kilogramForceMeters");
        public static ForgeTypeId TonneForceMeters => new ForgeTypeId("autodesk.unit.unit:tonneForceMeters");
        public static ForgeTypeId PoundForceFeet => new ForgeTypeId("autodesk.unit.unit:poundForceFeet");
        public static ForgeTypeId MetersPerKilonewton => new ForgeTypeId("autodesk.unit.unit:metersPerKilonewton");
        public static ForgeTypeId FeetPerKip => new ForgeTypeId("autodesk.unit.unit:feetPerKip");
        public static ForgeTypeId SquareMetersPerKilonewton => new ForgeTypeId("autodesk.unit.unit:squareMetersPerKilonewton");
        public static ForgeTypeId SquareFeetPerKip => new ForgeTypeId("autodesk.unit.unit:squareFeetPerKip");
        public static ForgeTypeId CubicMetersPerKilonewton => new ForgeTypeId("autodesk.unit.unit:cubicMetersPerKilonewton");
        public static ForgeTypeId CubicFeetPerKip => new ForgeTypeId("autodesk.unit.unit:cubicFeetPerKip");
        public static ForgeTypeId InverseKilonewtons => new ForgeTypeId("autodesk.unit.unit:inverseKilonewtons");
        public static ForgeTypeId InverseKips => new ForgeTypeId("autodesk.unit.unit:inverseKips");
        public static ForgeTypeId FeetOfWater39_2DegreesFahrenheitPer100Feet => new ForgeTypeId("autodesk.unit.unit:feetOfWater39_2DegreesFahrenheitPer100Feet");
        public static ForgeTypeId FeetOfWater39_2DegreesFahrenheit => new ForgeTypeId("autodesk.unit.unit:feetOfWater39_2DegreesFahrenheit");
        public static ForgeTypeId PascalSeconds => new ForgeTypeId("autodesk.unit.unit:pascalSeconds");
        public static ForgeTypeId PoundsMassPerFootSecond => new ForgeTypeId("autodesk.unit.unit:poundsMassPerFootSecond");
        public static ForgeTypeId Centipoises => new ForgeTypeId("autodesk.unit.unit:centipoises");
        public static ForgeTypeId FeetPerSecond => new ForgeTypeId("autodesk.unit.unit:feetPerSecond");
        public static ForgeTypeId KipsPerSquareInch => new ForgeTypeId("autodesk.unit.unit:kipsPerSquareInch");
        public static ForgeTypeId KilonewtonsPerCubicMeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonsPerCubicMeter");
        public static ForgeTypeId PoundsForcePerCubicFoot => new ForgeTypeId("autodesk.unit.unit:poundsForcePerCubicFoot");
        public static ForgeTypeId KipsPerCubicInch => new ForgeTypeId("autodesk.unit.unit:kipsPerCubicInch");
        public static ForgeTypeId InverseDegreesFahrenheit => new ForgeTypeId("autodesk.unit.unit:inverseDegreesFahrenheit");
        public static ForgeTypeId InverseDegreesCelsius => new ForgeTypeId("autodesk.unit.unit:inverseDegreesCelsius");
        public static ForgeTypeId NewtonMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:newtonMetersPerMeter");
        public static ForgeTypeId DekanewtonMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:dekanewtonMetersPerMeter");
        public static ForgeTypeId KilonewtonMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonMetersPerMeter");
        public static ForgeTypeId MeganewtonMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:meganewtonMetersPerMeter");
        public static ForgeTypeId KipFeetPerFoot => new ForgeTypeId("autodesk.unit.unit:kipFeetPerFoot");
        public static ForgeTypeId KilogramForceMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:kilogramForceMetersPerMeter");
        public static ForgeTypeId TonneForceMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:tonneForceMetersPerMeter");
        public static ForgeTypeId PoundForceFeetPerFoot => new ForgeTypeId("autodesk.unit.unit:poundForceFeetPerFoot");
        public static ForgeTypeId PoundsMassPerFootHour => new ForgeTypeId("autodesk.unit.unit:poundsMassPerFootHour");
        public static ForgeTypeId KipsPerInch => new ForgeTypeId("autodesk.unit.unit:kipsPerInch");
        public static ForgeTypeId KipsPerCubicFoot => new ForgeTypeId("autodesk.unit.unit:kipsPerCubicFoot");
        public static ForgeTypeId KipFeetPerDegree => new ForgeTypeId("autodesk.unit.unit:kipFeetPerDegree");
        public static ForgeTypeId KilonewtonMetersPerDegree => new ForgeTypeId("autodesk.unit.unit:kilonewtonMetersPerDegree");
        public static ForgeTypeId KipFeetPerDegreePerFoot => new ForgeTypeId("autodesk.unit.unit:kipFeetPerDegreePerFoot");
        public static ForgeTypeId KilonewtonMetersPerDegreePerMeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonMetersPerDegreePerMeter");
        public static ForgeTypeId WattsPerSquareMeterKelvin => new ForgeTypeId("autodesk.unit.unit:wattsPerSquareMeterKelvin");
        public static ForgeTypeId BritishThermalUnitsPerHourSquareFootDegreeFahrenheit => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerHourSquareFootDegreeFahrenheit");
        public static ForgeTypeId CubicFeetPerMinuteSquareFoot => new ForgeTypeId("autodesk.unit.unit:cubicFeetPerMinuteSquareFoot");
        public static ForgeTypeId LitersPerSecondSquareMeter => new ForgeTypeId("autodesk.unit.unit:litersPerSecondSquareMeter");
        public static ForgeTypeId RatioTo10 => new ForgeTypeId("autodesk.unit.unit:ratioTo10");
        public static ForgeTypeId RatioTo12 => new ForgeTypeId("autodesk.unit.unit:ratioTo12");
        public static ForgeTypeId SlopeDegrees => new ForgeTypeId("autodesk.unit.unit:slopeDegrees");
        public static ForgeTypeId RiseDividedBy12Inches => new ForgeTypeId("autodesk.unit.unit:riseDividedBy12Inches");
        public static ForgeTypeId RiseDividedBy1Foot => new ForgeTypeId("autodesk.unit.unit:riseDividedBy1Foot");
        public static ForgeTypeId RiseDividedBy1000Millimeters => new ForgeTypeId("autodesk.unit.unit:riseDividedBy1000Millimeters");
        public static ForgeTypeId WattsPerCubicFoot => new ForgeTypeId("autodesk.unit.unit:wattsPerCubicFoot");
        public static ForgeTypeId WattsPerCubicMeter => new ForgeTypeId("autodesk.unit.unit:wattsPerCubicMeter");
        public static ForgeTypeId BritishThermalUnitsPerHourSquareFoot => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerHourSquareFoot");
        public static ForgeTypeId BritishThermalUnitsPerHourCubicFoot => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerHourCubicFoot");
        public static ForgeTypeId TonsOfRefrigeration => new ForgeTypeId("autodesk.unit.unit:tonsOfRefrigeration");
        public static ForgeTypeId CubicFeetPerMinuteCubicFoot => new ForgeTypeId("autodesk.unit.unit:cubicFeetPerMinuteCubicFoot");
        public static ForgeTypeId LitersPerSecondCubicMeter => new ForgeTypeId("autodesk.unit.unit:litersPerSecondCubicMeter");
        public static ForgeTypeId CubicFeetPerMinuteTonOfRefrigeration => new ForgeTypeId("autodesk.unit.unit:cubicFeetPerMinuteTonOfRefrigeration");
        public static ForgeTypeId LitersPerSecondKilowatt => new ForgeTypeId("autodesk.unit.unit:litersPerSecondKilowatt");
        public static ForgeTypeId SquareFeetPerTonOfRefrigeration => new ForgeTypeId("autodesk.unit.unit:squareFeetPerTonOfRefrigeration");
        public static ForgeTypeId SquareMetersPerKilowatt => new ForgeTypeId("autodesk.unit.unit:squareMetersPerKilowatt");
        public static ForgeTypeId Currency => new ForgeTypeId("autodesk.unit.unit:currency");
        public static ForgeTypeId LumensPerWatt => new ForgeTypeId("autodesk.unit.unit:lumensPerWatt");
        public static ForgeTypeId SquareFeetPer1000BritishThermalUnitsPerHour => new ForgeTypeId("autodesk.unit.unit:squareFeetPer1000BritishThermalUnitsPerHour");
        public static ForgeTypeId KilonewtonsPerSquareCentimeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonsPerSquareCentimeter");
        public static ForgeTypeId NewtonsPerSquareMillimeter => new ForgeTypeId("autodesk.unit.unit:newtonsPerSquareMillimeter");
        public static ForgeTypeId KilonewtonsPerSquareMillimeter => new ForgeTypeId("autodesk.unit.unit:kilonewtonsPerSquareMillimeter");
        public static ForgeTypeId RiseDividedBy120Inches => new ForgeTypeId("autodesk.unit.unit:riseDividedBy120Inches");
        public static ForgeTypeId OneToRatio => new ForgeTypeId("autodesk.unit.unit:oneToRatio");
        public static ForgeTypeId RiseDividedBy10Feet => new ForgeTypeId("autodesk.unit.unit:riseDividedBy10Feet");
        public static ForgeTypeId HourSquareFootDegreesFahrenheitPerBritishThermalUnit => new ForgeTypeId("autodesk.unit.unit:hourSquareFootDegreesFahrenheitPerBritishThermalUnit");
        public static ForgeTypeId SquareMeterKelvinsPerWatt => new ForgeTypeId("autodesk.unit.unit:squareMeterKelvinsPerWatt");
        public static ForgeTypeId BritishThermalUnitsPerDegreeFahrenheit => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerDegreeFahrenheit");
        public static ForgeTypeId JoulesPerKelvin => new ForgeTypeId("autodesk.unit.unit:joulesPerKelvin");
        public static ForgeTypeId KilojoulesPerKelvin => new ForgeTypeId("autodesk.unit.unit:kilojoulesPerKelvin");
        public static ForgeTypeId Kilograms => new ForgeTypeId("autodesk.unit.unit:kilograms");
        public static ForgeTypeId Tonnes => new ForgeTypeId("autodesk.unit.unit:tonnes");
        public static ForgeTypeId PoundsMass => new ForgeTypeId("autodesk.unit.unit:poundsMass");
        public static ForgeTypeId MetersPerSecondSquared => new ForgeTypeId("autodesk.unit.unit:metersPerSecondSquared");
        public static ForgeTypeId KilometersPerSecondSquared => new ForgeTypeId("autodesk.unit.unit:kilometersPerSecondSquared");
        public static ForgeTypeId InchesPerSecondSquared => new ForgeTypeId("autodesk.unit.unit:inchesPerSecondSquared");
        public static ForgeTypeId FeetPerSecondSquared => new ForgeTypeId("autodesk.unit.unit:feetPerSecondSquared");
        public static ForgeTypeId MilesPerSecondSquared => new ForgeTypeId("autodesk.unit.unit:milesPerSecondSquared");
        public static ForgeTypeId FeetToTheFourthPower => new ForgeTypeId("autodesk.unit.unit:feetToTheFourthPower");
        public static ForgeTypeId InchesToTheFourthPower => new ForgeTypeId("autodesk.unit.unit:inchesToTheFourthPower");
        public static ForgeTypeId MillimetersToTheFourthPower => new ForgeTypeId("autodesk.unit.unit:millimetersToTheFourthPower");
        public static ForgeTypeId CentimetersToTheFourthPower => new ForgeTypeId("autodesk.unit.unit:centimetersToTheFourthPower");
        public static ForgeTypeId MetersToTheFourthPower => new ForgeTypeId("autodesk.unit.unit:metersToTheFourthPower");
        public static ForgeTypeId FeetToTheSixthPower => new ForgeTypeId("autodesk.unit.unit:feetToTheSixthPower");
        public static ForgeTypeId InchesToTheSixthPower => new ForgeTypeId("autodesk.unit.unit:inchesToTheSixthPower");
        public static ForgeTypeId MillimetersToTheSixthPower => new ForgeTypeId("autodesk.unit.unit:millimetersToTheSixthPower");
        public static ForgeTypeId CentimetersToTheSixthPower => new ForgeTypeId("autodesk.unit.unit:centimetersToTheSixthPower");
        public static ForgeTypeId MetersToTheSixthPower => new ForgeTypeId("autodesk.unit.unit:metersToTheSixthPower");
        public static ForgeTypeId SquareFeetPerFoot => new ForgeTypeId("autodesk.unit.unit:squareFeetPerFoot");
        public static ForgeTypeId SquareInchesPerFoot => new ForgeTypeId("autodesk.unit.unit:squareInchesPerFoot");
        public static ForgeTypeId SquareMillimetersPerMeter => new ForgeTypeId("autodesk.unit.unit:squareMillimetersPerMeter");
        public static ForgeTypeId SquareCentimetersPerMeter => new ForgeTypeId("autodesk.unit.unit:squareCentimetersPerMeter");
        public static ForgeTypeId SquareMetersPerMeter => new ForgeTypeId("autodesk.unit.unit:squareMetersPerMeter");
        public static ForgeTypeId KilogramsPerMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsPerMeter");
        public static ForgeTypeId PoundsMassPerFoot => new ForgeTypeId("autodesk.unit.unit:poundsMassPerFoot");
        public static ForgeTypeId Radians => new ForgeTypeId("autodesk.unit.unit:radians");
        public static ForgeTypeId Gradians => new ForgeTypeId("autodesk.unit.unit:gradians");
        public static ForgeTypeId RadiansPerSecond => new ForgeTypeId("autodesk.unit.unit:radiansPerSecond");
        public static ForgeTypeId Milliseconds => new ForgeTypeId("autodesk.unit.unit:milliseconds");
        public static ForgeTypeId Seconds => new ForgeTypeId("autodesk.unit.unit:seconds");
        public static ForgeTypeId Minutes => new ForgeTypeId("autodesk.unit.unit:minutes");
        public static ForgeTypeId Hours => new ForgeTypeId("autodesk.unit.unit:hours");
        public static ForgeTypeId KilometersPerHour => new ForgeTypeId("autodesk.unit.unit:kilometersPerHour");
        public static ForgeTypeId MilesPerHour => new ForgeTypeId("autodesk.unit.unit:milesPerHour");
        public static ForgeTypeId Kilojoules => new ForgeTypeId("autodesk.unit.unit:kilojoules");
        public static ForgeTypeId KilogramsPerSquareMeter => new ForgeTypeId("autodesk.unit.unit:kilogramsPerSquareMeter");
        public static ForgeTypeId PoundsMassPerSquareFoot => new ForgeTypeId("autodesk.unit.unit:poundsMassPerSquareFoot");
        public static ForgeTypeId WattsPerMeterKelvin => new ForgeTypeId("autodesk.unit.unit:wattsPerMeterKelvin");
        public static ForgeTypeId JoulesPerGramDegreeCelsius => new ForgeTypeId("autodesk.unit.unit:joulesPerGramDegreeCelsius");
        public static ForgeTypeId JoulesPerGram => new ForgeTypeId("autodesk.unit.unit:joulesPerGram");
        public static ForgeTypeId NanogramsPerPascalSecondSquareMeter => new ForgeTypeId("autodesk.unit.unit:nanogramsPerPascalSecondSquareMeter");
        public static ForgeTypeId OhmMeters => new ForgeTypeId("autodesk.unit.unit:ohmMeters");
        public static ForgeTypeId BritishThermalUnitsPerHourFootDegreeFahrenheit => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerHourFootDegreeFahrenheit");
        public static ForgeTypeId BritishThermalUnitsPerPoundDegreeFahrenheit => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerPoundDegreeFahrenheit");
        public static ForgeTypeId BritishThermalUnitsPerPound => new ForgeTypeId("autodesk.unit.unit:britishThermalUnitsPerPound");
        public static ForgeTypeId GrainsPerHourSquareFootInchMercury => new ForgeTypeId("autodesk.unit.unit:grainsPerHourSquareFootInchMercury");
        public static ForgeTypeId PerMille => new ForgeTypeId("autodesk.unit.unit:perMille");
        public static ForgeTypeId Decimeters => new ForgeTypeId("autodesk.unit.unit:decimeters");
        public static ForgeTypeId JoulesPerKilogramDegreeCelsius => new ForgeTypeId("autodesk.unit.unit:joulesPerKilogramDegreeCelsius");
        public static ForgeTypeId MicrometersPerMeterDegreeCelsius => new ForgeTypeId("autodesk.unit.unit:micrometersPerMeterDegreeCelsius");
        public static ForgeTypeId MicroinchesPerInchDegreeFahrenheit => new ForgeTypeId("autodesk.unit.unit:microinchesPerInchDegreeFahrenheit");
        public static ForgeTypeId UsTonnesMass => new ForgeTypeId("autodesk.unit.unit:usTonnesMass");
        public static ForgeTypeId UsTonnesForce => new ForgeTypeId("autodesk.unit.unit:usTonnesForce");
        public static ForgeTypeId LitersPerMinute => new ForgeTypeId("autodesk.unit.unit:litersPerMinute");
        public static ForgeTypeId FahrenheitInterval => new ForgeTypeId("autodesk.unit.unit:fahrenheitInterval");
        public static ForgeTypeId CelsiusInterval => new ForgeTypeId("autodesk.unit.unit:celsiusInterval");
        public static ForgeTypeId KelvinInterval => new ForgeTypeId("autodesk.unit.unit:kelvinInterval");
        public static ForgeTypeId RankineInterval => new ForgeTypeId("autodesk.unit.unit:rankineInterval");

        internal static readonly string[] All = { "Custom", "Meters", "Centimeters", "Millimeters", "Feet", "FeetFractionalInches", "FractionalInches", "Inches", "Acres", "Hectares", "MetersCentimeters", "CubicYards", "SquareFeet", "SquareMeters", "CubicFeet", "CubicMeters", "Degrees", "DegreesMinutes", "General", "Fixed", "Percentage", "SquareInches", "SquareCentimeters", "SquareMillimeters", "CubicInches", "CubicCentimeters", "CubicMillimeters", "Liters", "UsGallons", "KilogramsPerCubicMeter", "PoundsMassPerCubicFoot", "PoundsMassPerCubicInch", "BritishThermalUnits", "Calories", "Kilocalories", "Joules", "KilowattHours", "Therms", "InchesOfWater60DegreesFahrenheitPer100Feet", "PascalsPerMeter", "Watts", "Kilowatts", "BritishThermalUnitsPerSecond", "BritishThermalUnitsPerHour", "CaloriesPerSecond", "KilocaloriesPerSecond", "WattsPerSquareFoot", "WattsPerSquareMeter", "InchesOfWater60DegreesFahrenheit", "Pascals", "Kilopascals", "Megapascals", "PoundsForcePerSquareInch", "InchesOfMercury32DegreesFahrenheit", "MillimetersOfMercury", "Atmospheres", "Bars", "Fahrenheit", "Celsius", "Kelvin", "Rankine", "FeetPerMinute", "MetersPerSecond", "CentimetersPerMinute", "CubicFeetPerMinute", "LitersPerSecond", "CubicMetersPerSecond", "CubicMetersPerHour", "UsGallonsPerMinute", "UsGallonsPerHour", "Amperes", "Kiloamperes", "Milliamperes", "Volts", "Kilovolts", "Millivolts", "Hertz", "CyclesPerSecond", "Lux", "Footcandles", "Footlamberts", "CandelasPerSquareMeter", "Candelas", "Lumens", "VoltAmperes", "KilovoltAmperes", "Horsepower", "Newtons", "Dekanewtons", "Kilonewtons", "Meganewtons", "Kips", "KilogramsForce", "TonnesForce", "PoundsForce", "NewtonsPerMeter", "DekanewtonsPerMeter", "KilonewtonsPerMeter", "MeganewtonsPerMeter", "KipsPerFoot", "KilogramsForcePerMeter", "TonnesForcePerMeter", "PoundsForcePerFoot", "NewtonsPerSquareMeter", "DekanewtonsPerSquareMeter", "KilonewtonsPerSquareMeter", "MeganewtonsPerSquareMeter", "KipsPerSquareFoot", "KilogramsForcePerSquareMeter", "TonnesForcePerSquareMeter", "PoundsForcePerSquareFoot", "NewtonMeters", "DekanewtonMeters", "KilonewtonMeters", "MeganewtonMeters", "KipFeet", "KilogramForceMeters", "TonneForceMeters", "PoundForceFeet", "MetersPerKilonewton", "FeetPerKip", "SquareMetersPerKilonewton", "SquareFeetPerKip", "CubicMetersPerKilonewton", "CubicFeetPerKip", "InverseKilonewtons", "InverseKips", "FeetOfWater39_2DegreesFahrenheitPer100Feet", "FeetOfWater39_2DegreesFahrenheit", "PascalSeconds", "PoundsMassPerFootSecond", "Centipoises", "FeetPerSecond", "KipsPerSquareInch", "KilonewtonsPerCubicMeter", "PoundsForcePerCubicFoot", "KipsPerCubicInch", "InverseDegreesFahrenheit", "InverseDegreesCelsius", "NewtonMetersPerMeter", "DekanewtonMetersPerMeter", "KilonewtonMetersPerMeter", "MeganewtonMetersPerMeter", "KipFeetPerFoot", "KilogramForceMetersPerMeter", "TonneForceMetersPerMeter", "PoundForceFeetPerFoot", "PoundsMassPerFootHour", "KipsPerInch", "KipsPerCubicFoot", "KipFeetPerDegree", "KilonewtonMetersPerDegree", "KipFeetPerDegreePerFoot", "KilonewtonMetersPerDegreePerMeter", "WattsPerSquareMeterKelvin", "BritishThermalUnitsPerHourSquareFootDegreeFahrenheit", "CubicFeetPerMinuteSquareFoot", "LitersPerSecondSquareMeter", "RatioTo10", "RatioTo12", "SlopeDegrees", "RiseDividedBy12Inches", "RiseDividedBy1Foot", "RiseDividedBy1000Millimeters", "WattsPerCubicFoot", "WattsPerCubicMeter", "BritishThermalUnitsPerHourSquareFoot", "BritishThermalUnitsPerHourCubicFoot", "TonsOfRefrigeration", "CubicFeetPerMinuteCubicFoot", "LitersPerSecondCubicMeter", "CubicFeetPerMinuteTonOfRefrigeration", "LitersPerSecondKilowatt", "SquareFeetPerTonOfRefrigeration", "SquareMetersPerKilowatt", "Currency", "LumensPerWatt", "SquareFeetPer1000BritishThermalUnitsPerHour", "KilonewtonsPerSquareCentimeter", "NewtonsPerSquareMillimeter", "KilonewtonsPerSquareMillimeter", "RiseDividedBy120Inches", "OneToRatio", "RiseDividedBy10Feet", "HourSquareFootDegreesFahrenheitPerBritishThermalUnit", "SquareMeterKelvinsPerWatt", "BritishThermalUnitsPerDegreeFahrenheit", "JoulesPerKelvin", "KilojoulesPerKelvin", "Kilograms", "Tonnes", "PoundsMass", "MetersPerSecondSquared", "KilometersPerSecondSquared", "InchesPerSecondSquared", "FeetPerSecondSquared", "MilesPerSecondSquared", "FeetToTheFourthPower", "InchesToTheFourthPower", "MillimetersToTheFourthPower", "CentimetersToTheFourthPower", "MetersToTheFourthPower", "FeetToTheSixthPower", "InchesToTheSixthPower", "MillimetersToTheSixthPower", "CentimetersToTheSixthPower", "MetersToTheSixthPower", "SquareFeetPerFoot", "SquareInchesPerFoot", "SquareMillimetersPerMeter", "SquareCentimetersPerMeter", "SquareMetersPerMeter", "KilogramsPerMeter", "PoundsMassPerFoot", "Radians", "Gradians", "RadiansPerSecond", "Milliseconds", "Seconds", "Minutes", "Hours", "KilometersPerHour", "MilesPerHour", "Kilojoules", "KilogramsPerSquareMeter", "PoundsMassPerSquareFoot", "WattsPerMeterKelvin", "JoulesPerGramDegreeCelsius", "JoulesPerGram", "NanogramsPerPascalSecondSquareMeter", "OhmMeters", "BritishThermalUnitsPerHourFootDegreeFahrenheit", "BritishThermalUnitsPerPoundDegreeFahrenheit", "BritishThermalUnitsPerPound", "GrainsPerHourSquareFootInchMercury", "PerMille", "Decimeters", "JoulesPerKilogramDegreeCelsius", "MicrometersPerMeterDegreeCelsius", "MicroinchesPerInchDegreeFahrenheit", "UsTonnesMass", "UsTonnesForce", "LitersPerMinute", "FahrenheitInterval", "CelsiusInterval", "KelvinInterval", "RankineInterval" };
    }

    public static partial class SpecTypeId
    {
        /// <summary>
        /// Like the units, these spec identifiers stop at the schema name. Revit's own spec
        /// identifiers end with a hyphen and a version suffix, so TypeId strings from this stub do
        /// not equal Revit's.
        /// </summary>
        public static ForgeTypeId Custom => new ForgeTypeId("autodesk.spec.aec:custom");
        public static ForgeTypeId Length => new ForgeTypeId("autodesk.spec.aec:length");
        public static ForgeTypeId Area => new ForgeTypeId("autodesk.spec.aec:area");
        public static ForgeTypeId Volume => new ForgeTypeId("autodesk.spec.aec:volume");
        public static ForgeTypeId Angle => new ForgeTypeId("autodesk.spec.aec:angle");
        public static ForgeTypeId Number => new ForgeTypeId("autodesk.spec.aec:number");
        public static ForgeTypeId SheetLength => new ForgeTypeId("autodesk.spec.aec:sheetLength");
        public static ForgeTypeId SiteAngle => new ForgeTypeId("autodesk.spec.aec:siteAngle");
        public static ForgeTypeId HvacDensity => new ForgeTypeId("autodesk.spec.aec:hvacDensity");
        public static ForgeTypeId HvacEnergy => new ForgeTypeId("autodesk.spec.aec:hvacEnergy");
        public static ForgeTypeId HvacFriction => new ForgeTypeId("autodesk.spec.aec:hvacFriction");
        public static ForgeTypeId HvacPower => new ForgeTypeId("autodesk.spec.aec:hvacPower");
        public static ForgeTypeId HvacPowerDensity => new ForgeTypeId("autodesk.spec.aec:hvacPowerDensity");
        public static ForgeTypeId HvacPressure => new ForgeTypeId("autodesk.spec.aec:hvacPressure");
        public static ForgeTypeId HvacTemperature => new ForgeTypeId("autodesk.spec.aec:hvacTemperature");
        public static ForgeTypeId HvacVelocity => new ForgeTypeId("autodesk.spec.aec:hvacVelocity");
        public static ForgeTypeId AirFlow => new ForgeTypeId("autodesk.spec.aec:airFlow");
        public static ForgeTypeId DuctSize => new ForgeTypeId("autodesk.spec.aec:ductSize");
        public static ForgeTypeId CrossSection => new ForgeTypeId("autodesk.spec.aec:crossSection");
        public static ForgeTypeId HeatGain => new ForgeTypeId("autodesk.spec.aec:heatGain");
        public static ForgeTypeId Currency => new ForgeTypeId("autodesk.spec.aec:currency");
        public static ForgeTypeId Current => new ForgeTypeId("autodesk.spec.aec:current");
        public static ForgeTypeId ElectricalPotential => new ForgeTypeId("autodesk.spec.aec:electricalPotential");
        public static ForgeTypeId ElectricalFrequency => new ForgeTypeId("autodesk.spec.aec:electricalFrequency");
        public static ForgeTypeId Illuminance => new ForgeTypeId("autodesk.spec.aec:illuminance");
        public static ForgeTypeId LuminousFlux => new ForgeTypeId("autodesk.spec.aec:luminousFlux");
        public static ForgeTypeId ElectricalPower => new ForgeTypeId("autodesk.spec.aec:electricalPower");
        public static ForgeTypeId HvacRoughness => new ForgeTypeId("autodesk.spec.aec:hvacRoughness");
        public static ForgeTypeId Force => new ForgeTypeId("autodesk.spec.aec:force");
        public static ForgeTypeId LinearForce => new ForgeTypeId("autodesk.spec.aec:linearForce");
        public static ForgeTypeId AreaForce => new ForgeTypeId("autodesk.spec.aec:areaForce");
        public static ForgeTypeId Moment => new ForgeTypeId("autodesk.spec.aec:moment");
        public static ForgeTypeId ForceScale => new ForgeTypeId("autodesk.spec.aec:forceScale");
        public static ForgeTypeId LinearForceScale => new ForgeTypeId("autodesk.spec.aec:linearForceScale");
        public static ForgeTypeId AreaForceScale => new ForgeTypeId("autodesk.spec.aec:areaForceScale");
        public static ForgeTypeId MomentScale => new ForgeTypeId("autodesk.spec.aec:momentScale");
        public static ForgeTypeId ApparentPower => new ForgeTypeId("autodesk.spec.aec:apparentPower");
        public static ForgeTypeId ElectricalPowerDensity => new ForgeTypeId("autodesk.spec.aec:electricalPowerDensity");
        public static ForgeTypeId PipingDensity => new ForgeTypeId("autodesk.spec.aec:pipingDensity");
        public static ForgeTypeId Flow => new ForgeTypeId("autodesk.spec.aec:flow");
        public static ForgeTypeId PipingFriction => new ForgeTypeId("autodesk.spec.aec:pipingFriction");
        public static ForgeTypeId PipingPressure => new ForgeTypeId("autodesk.spec.aec:pipingPressure");
        public static ForgeTypeId PipingTemperature => new ForgeTypeId("autodesk.spec.aec:pipingTemperature");
        public static ForgeTypeId PipingVelocity => new ForgeTypeId("autodesk.spec.aec:pipingVelocity");
        public static ForgeTypeId PipingViscosity => new ForgeTypeId("autodesk.spec.aec:pipingViscosity");
        public static ForgeTypeId PipeSize => new ForgeTypeId("autodesk.spec.aec:pipeSize");
        public static ForgeTypeId PipingRoughness => new ForgeTypeId("autodesk.spec.aec:pipingRoughness");
        public static ForgeTypeId Stress => new ForgeTypeId("autodesk.spec.aec:stress");
        public static ForgeTypeId UnitWeight => new ForgeTypeId("autodesk.spec.aec:unitWeight");
        public static ForgeTypeId ThermalExpansionCoefficient => new ForgeTypeId("autodesk.spec.aec:thermalExpansionCoefficient");
        public static ForgeTypeId LinearMoment => new ForgeTypeId("autodesk.spec.aec:linearMoment");
        public static ForgeTypeId LinearMomentScale => new ForgeTypeId("autodesk.spec.aec:linearMomentScale");
        public static ForgeTypeId PointSpringCoefficient => new ForgeTypeId("autodesk.spec.aec:pointSpringCoefficient");
        public static ForgeTypeId RotationalPointSpringCoefficient => new ForgeTypeId("autodesk.spec.aec:rotationalPointSpringCoefficient");
        public static ForgeTypeId LineSpringCoefficient => new ForgeTypeId("autodesk.spec.aec:lineSpringCoefficient");
        public static ForgeTypeId RotationalLineSpringCoefficient => new ForgeTypeId("autodesk.spec.aec:rotationalLineSpringCoefficient");
        public static ForgeTypeId PipingVolume => new ForgeTypeId("autodesk.spec.aec:pipingVolume");
        public static ForgeTypeId HvacViscosity => new ForgeTypeId("autodesk.spec.aec:hvacViscosity");
        public static ForgeTypeId HeatTransferCoefficient => new ForgeTypeId("autodesk.spec.aec:heatTransferCoefficient");
        public static ForgeTypeId AirFlowDensity => new ForgeTypeId("autodesk.spec.aec:airFlowDensity");
        public static ForgeTypeId Slope => new ForgeTypeId("autodesk.spec.aec:slope");
        public static ForgeTypeId CoolingLoad => new ForgeTypeId("autodesk.spec.aec:coolingLoad");
        public static ForgeTypeId CoolingLoadDividedByArea => new ForgeTypeId("autodesk.spec.aec:coolingLoadDividedByArea");
        public static ForgeTypeId CoolingLoadDividedByVolume => new ForgeTypeId("autodesk.spec.aec:coolingLoadDividedByVolume");
        public static ForgeTypeId HeatingLoad => new ForgeTypeId("autodesk.spec.aec:heatingLoad");
        public static ForgeTypeId HeatingLoadDividedByArea => new ForgeTypeId("autodesk.spec.aec:heatingLoadDividedByArea");
        public static ForgeTypeId HeatingLoadDividedByVolume => new ForgeTypeId("autodesk.spec.aec:heatingLoadDividedByVolume");
        public static ForgeTypeId AirFlowDividedByVolume => new ForgeTypeId("autodesk.spec.aec:airFlowDividedByVolume");
        public static ForgeTypeId AirFlowDividedByCoolingLoad => new ForgeTypeId("autodesk.spec.aec:airFlowDividedByCoolingLoad");
        public static ForgeTypeId AreaDividedByCoolingLoad => new ForgeTypeId("autodesk.spec.aec:areaDividedByCoolingLoad");
        public static ForgeTypeId WireDiameter => new ForgeTypeId("autodesk.spec.aec:wireDiameter");
        public static ForgeTypeId HvacSlope => new ForgeTypeId("autodesk.spec.aec:hvacSlope");
        public static ForgeTypeId PipingSlope => new ForgeTypeId("autodesk.spec.aec:pipingSlope");
        public static ForgeTypeId Efficacy => new ForgeTypeId("autodesk.spec.aec:efficacy");
        public static ForgeTypeId Wattage => new ForgeTypeId("autodesk.spec.aec:wattage");
        public static ForgeTypeId ColorTemperature => new ForgeTypeId("autodesk.spec.aec:colorTemperature");
        public static ForgeTypeId DecimalSheetLength => new ForgeTypeId("autodesk.spec.aec:decimalSheetLength");
        public static ForgeTypeId LuminousIntensity => new ForgeTypeId("autodesk.spec.aec:luminousIntensity");
        public static ForgeTypeId Luminance => new ForgeTypeId("autodesk.spec.aec:luminance");
        public static ForgeTypeId AreaDividedByHeatingLoad => new ForgeTypeId("autodesk.spec.aec:areaDividedByHeatingLoad");
        public static ForgeTypeId Factor => new ForgeTypeId("autodesk.spec.aec:factor");
        public static ForgeTypeId ElectricalTemperature => new ForgeTypeId("autodesk.spec.aec:electricalTemperature");
        public static ForgeTypeId CableTraySize => new ForgeTypeId("autodesk.spec.aec:cableTraySize");
        public static ForgeTypeId ConduitSize => new ForgeTypeId("autodesk.spec.aec:conduitSize");
        public static ForgeTypeId ReinforcementVolume => new ForgeTypeId("autodesk.spec.aec:reinforcementVolume");
        public static ForgeTypeId ReinforcementLength => new ForgeTypeId("autodesk.spec.aec:reinforcementLength");
        public static ForgeTypeId DemandFactor => new ForgeTypeId("autodesk.spec.aec:demandFactor");
        public static ForgeTypeId DuctInsulationThickness => new ForgeTypeId("autodesk.spec.aec:ductInsulationThickness");
        public static ForgeTypeId DuctLiningThickness => new ForgeTypeId("autodesk.spec.aec:ductLiningThickness");
        public static ForgeTypeId PipeInsulationThickness => new ForgeTypeId("autodesk.spec.aec:pipeInsulationThickness");
        public static ForgeTypeId ThermalResistance => new ForgeTypeId("autodesk.spec.aec:thermalResistance");
        public static ForgeTypeId ThermalMass => new ForgeTypeId("autodesk.spec.aec:thermalMass");
        public static ForgeTypeId Acceleration => new ForgeTypeId("autodesk.spec.aec:acceleration");
        public static ForgeTypeId BarDiameter => new ForgeTypeId("autodesk.spec.aec:barDiameter");
        public static ForgeTypeId CrackWidth => new ForgeTypeId("autodesk.spec.aec:crackWidth");
        public static ForgeTypeId Displacement => new ForgeTypeId("autodesk.spec.aec:displacement");
        public static ForgeTypeId Energy => new ForgeTypeId("autodesk.spec.aec:energy");
        public static ForgeTypeId StructuralFrequency => new ForgeTypeId("autodesk.spec.aec:structuralFrequency");
        public static ForgeTypeId Mass => new ForgeTypeId("autodesk.spec.aec:mass");
        public static ForgeTypeId MassPerUnitLength => new ForgeTypeId("autodesk.spec.aec:massPerUnitLength");
        public static ForgeTypeId MomentOfInertia => new ForgeTypeId("autodesk.spec.aec:momentOfInertia");
        public static ForgeTypeId SurfaceAreaPerUnitLength => new ForgeTypeId("autodesk.spec.aec:surfaceAreaPerUnitLength");
        public static ForgeTypeId Period => new ForgeTypeId("autodesk.spec.aec:period");
        public static ForgeTypeId Pulsation => new ForgeTypeId("autodesk.spec.aec:pulsation");
        public static ForgeTypeId ReinforcementArea => new ForgeTypeId("autodesk.spec.aec:reinforcementArea");
        public static ForgeTypeId ReinforcementAreaPerUnitLength => new ForgeTypeId("autodesk.spec.aec:reinforcementAreaPerUnitLength");
        public static ForgeTypeId ReinforcementCover => new ForgeTypeId("autodesk.spec.aec:reinforcementCover");
        public static ForgeTypeId ReinforcementSpacing => new ForgeTypeId("autodesk.spec.aec:reinforcementSpacing");
        public static ForgeTypeId Rotation => new ForgeTypeId("autodesk.spec.aec:rotation");
        public static ForgeTypeId SectionArea => new ForgeTypeId("autodesk.spec.aec:sectionArea");
        public static ForgeTypeId SectionDimension => new ForgeTypeId("autodesk.spec.aec:sectionDimension");
        public static ForgeTypeId SectionModulus => new ForgeTypeId("autodesk.spec.aec:sectionModulus");
        public static ForgeTypeId SectionProperty => new ForgeTypeId("autodesk.spec.aec:sectionProperty");
        public static ForgeTypeId StructuralVelocity => new ForgeTypeId("autodesk.spec.aec:structuralVelocity");
        public static ForgeTypeId WarpingConstant => new ForgeTypeId("autodesk.spec.aec:warpingConstant");
        public static ForgeTypeId Weight => new ForgeTypeId("autodesk.spec.aec:weight");
        public static ForgeTypeId WeightPerUnitLength => new ForgeTypeId("autodesk.spec.aec:weightPerUnitLength");
        public static ForgeTypeId ThermalConductivity => new ForgeTypeId("autodesk.spec.aec:thermalConductivity");
        public static ForgeTypeId SpecificHeat => new ForgeTypeId("autodesk.spec.aec:specificHeat");
        public static ForgeTypeId SpecificHeatOfVaporization => new ForgeTypeId("autodesk.spec.aec:specificHeatOfVaporization");
        public static ForgeTypeId Permeability => new ForgeTypeId("autodesk.spec.aec:permeability");
        public static ForgeTypeId ElectricalResistivity => new ForgeTypeId("autodesk.spec.aec:electricalResistivity");
        public static ForgeTypeId MassDensity => new ForgeTypeId("autodesk.spec.aec:massDensity");
        public static ForgeTypeId MassPerUnitArea => new ForgeTypeId("autodesk.spec.aec:massPerUnitArea");
        public static ForgeTypeId PipeDimension => new ForgeTypeId("autodesk.spec.aec:pipeDimension");
        public static ForgeTypeId PipingMass => new ForgeTypeId("autodesk.spec.aec:pipingMass");
        public static ForgeTypeId PipeMassPerUnitLength => new ForgeTypeId("autodesk.spec.aec:pipeMassPerUnitLength");
        public static ForgeTypeId HvacTemperatureDifference => new ForgeTypeId("autodesk.spec.aec:hvacTemperatureDifference");
        public static ForgeTypeId PipingTemperatureDifference => new ForgeTypeId("autodesk.spec.aec:pipingTemperatureDifference");
        public static ForgeTypeId ElectricalTemperatureDifference => new ForgeTypeId("autodesk.spec.aec:electricalTemperatureDifference");
        public static ForgeTypeId Time => new ForgeTypeId("autodesk.spec.aec:time");
        public static ForgeTypeId Speed => new ForgeTypeId("autodesk.spec.aec:speed");
        public static ForgeTypeId Stationing => new ForgeTypeId("autodesk.spec.aec:stationing");
        public static ForgeTypeId HeatCapacityPerArea => new ForgeTypeId("autodesk.spec.aec:heatCapacityPerArea");
        public static ForgeTypeId RotationAngle => new ForgeTypeId("autodesk.spec.aec:rotationAngle");

        public static partial class String
        {
            public static ForgeTypeId Text => new ForgeTypeId("autodesk.spec:spec.string.text");
            public static ForgeTypeId Url => new ForgeTypeId("autodesk.spec:spec.string.url");
            public static ForgeTypeId MultilineText => new ForgeTypeId("autodesk.spec:spec.string.multilineText");
        }

        public static partial class Int
        {
            public static ForgeTypeId Integer => new ForgeTypeId("autodesk.spec:spec.int.integer");
            public static ForgeTypeId NumberOfPoles => new ForgeTypeId("autodesk.spec:spec.int.numberOfPoles");
        }

        public static partial class Reference
        {
            public static ForgeTypeId Image => new ForgeTypeId("autodesk.spec:spec.reference.image");
            public static ForgeTypeId LoadClassification => new ForgeTypeId("autodesk.spec:spec.reference.loadClassification");
            public static ForgeTypeId Material => new ForgeTypeId("autodesk.spec:spec.reference.material");
        }

        public static partial class Boolean
        {
            public static ForgeTypeId YesNo => new ForgeTypeId("autodesk.spec:spec.boolean.yesNo");
        }

        internal static readonly string[] All = { "autodesk.spec.aec:custom", "autodesk.spec.aec:length", "autodesk.spec.aec:area", "autodesk.spec.aec:volume", "autodesk.spec.aec:angle", "autodesk.spec.aec:number", "autodesk.spec.aec:sheetLength", "autodesk.spec.aec:siteAngle", "autodesk.spec.aec:hvacDensity", "autodesk.spec.aec:hvacEnergy", "autodesk.spec.aec:hvacFriction", "autodesk.spec.aec:hvacPower", "autodesk.spec.aec:hvacPowerDensity", "autodesk.spec.aec:hvacPressure", "autodesk.spec.aec:hvacTemperature", "autodesk.spec.aec:hvacVelocity", "autodesk.spec.aec:airFlow", "autodesk.spec.aec:ductSize", "autodesk.spec.aec:crossSection", "autodesk.spec.aec:heatGain", "autodesk.spec.aec:currency", "autodesk.spec.aec:current", "autodesk.spec.aec:electricalPotential", "autodesk.spec.aec:electricalFrequency", "autodesk.spec.aec:illuminance", "autodesk.spec.aec:luminousFlux", "autodesk.spec.aec:electricalPower", "autodesk.spec.aec:hvacRoughness", "autodesk.spec.aec:force", "autodesk.spec.aec:linearForce", "autodesk.spec.aec:areaForce", "autodesk.spec.aec:moment", "autodesk.spec.aec:forceScale", "autodesk.spec.aec:linearForceScale", "autodesk.spec.aec:areaForceScale", "autodesk.spec.aec:momentScale", "autodesk.spec.aec:apparentPower", "autodesk.spec.aec:electricalPowerDensity", "autodesk.spec.aec:pipingDensity", "autodesk.spec.aec:flow", "autodesk.spec.aec:pipingFriction", "autodesk.spec.aec:pipingPressure", "autodesk.spec.aec:pipingTemperature", "autodesk.spec.aec:pipingVelocity", "autodesk.spec.aec:pipingViscosity", "autodesk.spec.aec:pipeSize", "autodesk.spec.aec:pipingRoughness", "autodesk.spec.aec:stress", "autodesk.spec.aec:unitWeight", "autodesk.spec.aec:thermalExpansionCoefficient", "autodesk.spec.aec:linearMoment", "autodesk.spec.aec:linearMomentScale", "autodesk.spec.aec:pointSpringCoefficient", "autodesk.spec.aec:rotationalPointSpringCoefficient", "autodesk.spec.aec:lineSpringCoefficient", "autodesk.spec.aec:rotationalLineSpringCoefficient", "autodesk.spec.aec:pipingVolume", "autodesk.spec.aec:hvacViscosity", "autodesk.spec.aec:heatTransferCoefficient", "autodesk.spec.aec:airFlowDensity", "autodesk.spec.aec:slope", "autodesk.spec.aec:coolingLoad", "autodesk.spec.aec:coolingLoadDividedByArea", "autodesk.spec.aec:coolingLoadDividedByVolume", "autodesk.spec.aec:heatingLoad", "autodesk.spec.aec:heatingLoadDividedByArea", "autodesk.spec.aec:heatingLoadDividedByVolume", "autodesk.spec.aec:airFlowDividedByVolume", "autodesk.spec.aec:airFlowDividedByCoolingLoad", "autodesk.spec.aec:areaDividedByCoolingLoad", "autodesk.spec.aec:wireDiameter", "autodesk.spec.aec:hvacSlope", "autodesk.spec.aec:pipingSlope", "autodesk.spec.aec:efficacy", "autodesk.spec.aec:wattage", "autodesk.spec.aec:colorTemperature", "autodesk.spec.aec:decimalSheetLength", "autodesk.spec.aec:luminousIntensity", "autodesk.spec.aec:luminance", "autodesk.spec.aec:areaDividedByHeatingLoad", "autodesk.spec.aec:factor", "autodesk.spec.aec:electricalTemperature", "autodesk.spec.aec:cableTraySize", "autodesk.spec.aec:conduitSize", "autodesk.spec.aec:reinforcementVolume", "autodesk.spec.aec:reinforcementLength", "autodesk.spec.aec:demandFactor", "autodesk.spec.aec:ductInsulationThickness", "autodesk.spec.aec:ductLiningThickness", "autodesk.spec.aec:pipeInsulationThickness", "autodesk.spec.aec:thermalResistance", "autodesk.spec.aec:thermalMass", "autodesk.spec.aec:acceleration", "autodesk.spec.aec:barDiameter", "autodesk.spec.aec:crackWidth", "autodesk.spec.aec:displacement", "autodesk.spec.aec:energy", "autodesk.spec.aec:structuralFrequency", "autodesk.spec.aec:mass", "autodesk.spec.aec:massPerUnitLength", "autodesk.spec.aec:momentOfInertia", "autodesk.spec.aec:surfaceAreaPerUnitLength", "autodesk.spec.aec:period", "autodesk.spec.aec:pulsation", "autodesk.spec.aec:reinforcementArea", "autodesk.spec.aec:reinforcementAreaPerUnitLength", "autodesk.spec.aec:reinforcementCover", "autodesk.spec.aec:reinforcementSpacing", "autodesk.spec.aec:rotation", "autodesk.spec.aec:sectionArea", "autodesk.spec.aec:sectionDimension", "autodesk.spec.aec:sectionModulus", "autodesk.spec.aec:sectionProperty", "autodesk.spec.aec:structuralVelocity", "autodesk.spec.aec:warpingConstant", "autodesk.spec.aec:weight", "autodesk.spec.aec:weightPerUnitLength", "autodesk.spec.aec:thermalConductivity", "autodesk.spec.aec:specificHeat", "autodesk.spec.aec:specificHeatOfVaporization", "autodesk.spec.aec:permeability", "autodesk.spec.aec:electricalResistivity", "autodesk.spec.aec:massDensity", "autodesk.spec.aec:massPerUnitArea", "autodesk.spec.aec:pipeDimension", "autodesk.spec.aec:pipingMass", "autodesk.spec.aec:pipeMassPerUnitLength", "autodesk.spec.aec:hvacTemperatureDifference", "autodesk.spec.aec:pipingTemperatureDifference", "autodesk.spec.aec:electricalTemperatureDifference", "autodesk.spec.aec:time", "autodesk.spec.aec:speed", "autodesk.spec.aec:stationing", "autodesk.spec.aec:heatCapacityPerArea", "autodesk.spec.aec:rotationAngle", "autodesk.spec:spec.string.text", "autodesk.spec:spec.string.url", "autodesk.spec:spec.string.multilineText", "autodesk.spec:spec.int.integer", "autodesk.spec:spec.int.numberOfPoles", "autodesk.spec:spec.reference.image", "autodesk.spec:spec.reference.loadClassification", "autodesk.spec:spec.reference.material", "autodesk.spec:spec.boolean.yesNo" };
    }

    public static partial class ParameterTypeId
    {
        public static ForgeTypeId ElemTypeParam => new ForgeTypeId("autodesk.revit.parameter:elemTypeParam");
        public static ForgeTypeId ElemFamilyParam => new ForgeTypeId("autodesk.revit.parameter:elemFamilyParam");
        public static ForgeTypeId ElemFamilyAndTypeParam => new ForgeTypeId("autodesk.revit.parameter:elemFamilyAndTypeParam");
        public static ForgeTypeId SymbolFamilyNameParam => new ForgeTypeId("autodesk.revit.parameter:symbolFamilyNameParam");
        public static ForgeTypeId SymbolNameParam => new ForgeTypeId("autodesk.revit.parameter:symbolNameParam");
        public static ForgeTypeId AllModelTypeName => new ForgeTypeId("autodesk.revit.parameter:allModelTypeName");
        public static ForgeTypeId AllModelFamilyName => new ForgeTypeId("autodesk.revit.parameter:allModelFamilyName");
        public static ForgeTypeId AllModelInstanceComments => new ForgeTypeId("autodesk.revit.parameter:allModelInstanceComments");
        public static ForgeTypeId AllModelManufacturer => new ForgeTypeId("autodesk.revit.parameter:allModelManufacturer");
        public static ForgeTypeId AllModelModel => new ForgeTypeId("autodesk.revit.parameter:allModelModel");
        public static ForgeTypeId AllModelDescription => new ForgeTypeId("autodesk.revit.parameter:allModelDescription");
        public static ForgeTypeId AllModelMark => new ForgeTypeId("autodesk.revit.parameter:allModelMark");
        public static ForgeTypeId AllModelTypeMark => new ForgeTypeId("autodesk.revit.parameter:allModelTypeMark");
        public static ForgeTypeId AllModelUrl => new ForgeTypeId("autodesk.revit.parameter:allModelUrl");
        public static ForgeTypeId AllModelTypeComments => new ForgeTypeId("autodesk.revit.parameter:allModelTypeComments");
        public static ForgeTypeId LevelIsBuildingStory => new ForgeTypeId("autodesk.revit.parameter:levelIsBuildingStory");
        public static ForgeTypeId LevelElev => new ForgeTypeId("autodesk.revit.parameter:levelElev");
        public static ForgeTypeId LevelParam => new ForgeTypeId("autodesk.revit.parameter:levelParam");
        public static ForgeTypeId TextFont => new ForgeTypeId("autodesk.revit.parameter:textFont");
        public static ForgeTypeId TextStyleBold => new ForgeTypeId("autodesk.revit.parameter:textStyleBold");
        public static ForgeTypeId TextStyleItalic => new ForgeTypeId("autodesk.revit.parameter:textStyleItalic");
        public static ForgeTypeId TextStyleUnderline => new ForgeTypeId("autodesk.revit.parameter:textStyleUnderline");
        public static ForgeTypeId TextSize => new ForgeTypeId("autodesk.revit.parameter:textSize");
        public static ForgeTypeId LineColor => new ForgeTypeId("autodesk.revit.parameter:lineColor");
        public static ForgeTypeId ScheduleLevel => new ForgeTypeId("autodesk.revit.parameter:scheduleLevel");
        public static ForgeTypeId ScheduleLevelParam => new ForgeTypeId("autodesk.revit.parameter:scheduleLevelParam");
        public static ForgeTypeId WallBaseConstraint => new ForgeTypeId("autodesk.revit.parameter:wallBaseConstraint");
        public static ForgeTypeId InstanceReferenceLevelParam => new ForgeTypeId("autodesk.revit.parameter:instanceReferenceLevelParam");
        public static ForgeTypeId FamilyLevelParam => new ForgeTypeId("autodesk.revit.parameter:familyLevelParam");
        public static ForgeTypeId FamilyHostConcreteLevelParam => new ForgeTypeId("autodesk.revit.parameter:familyHostConcreteLevelParam");
        public static ForgeTypeId InstanceScheduleOnlyLevelParam => new ForgeTypeId("autodesk.revit.parameter:instanceScheduleOnlyLevelParam");
        public static ForgeTypeId ScheduleBaseLevelParam => new ForgeTypeId("autodesk.revit.parameter:scheduleBaseLevelParam");
        public static ForgeTypeId RbsScheduleTopLevelParam => new ForgeTypeId("autodesk.revit.parameter:rbsScheduleTopLevelParam");
        public static ForgeTypeId FabricationLevelParam => new ForgeTypeId("autodesk.revit.parameter:fabricationLevelParam");
        public static ForgeTypeId RbsStartLevelParam => new ForgeTypeId("autodesk.revit.parameter:rbsStartLevelParam");
        public static ForgeTypeId ConduitSizeStandard => new ForgeTypeId("autodesk.revit.parameter:conduitSizeStandard");
        public static ForgeTypeId ConduitSizeEndSize => new ForgeTypeId("autodesk.revit.parameter:conduitSizeEndSize");
        public static ForgeTypeId ConduitSizeInsertSize => new ForgeTypeId("autodesk.revit.parameter:conduitSizeInsertSize");
        public static ForgeTypeId RbsFlexDiamInsert => new ForgeTypeId("autodesk.revit.parameter:rbsFlexDiamInsert");
        public static ForgeTypeId RbsFlexUnionInsert => new ForgeTypeId("autodesk.revit.parameter:rbsFlexUnionInsert");
        public static ForgeTypeId RoutingPreferenceRulePartType => new ForgeTypeId("autodesk.revit.parameter:routingPreferenceRulePartType");
        public static ForgeTypeId RbsDuctClassificationParam => new ForgeTypeId("autodesk.revit.parameter:rbsDuctClassificationParam");
        public static ForgeTypeId FamilyContentPartType => new ForgeTypeId("autodesk.revit.parameter:familyContentPartType");
        public static ForgeTypeId RbsPipeDiameterParam => new ForgeTypeId("autodesk.revit.parameter:rbsPipeDiameterParam");
        public static ForgeTypeId RbsCurveDiameterParam => new ForgeTypeId("autodesk.revit.parameter:rbsCurveDiameterParam");
        public static ForgeTypeId RbsCurveWidthParam => new ForgeTypeId("autodesk.revit.parameter:rbsCurveWidthParam");
        public static ForgeTypeId RbsCurveHeightParam => new ForgeTypeId("autodesk.revit.parameter:rbsCurveHeightParam");
        public static ForgeTypeId RbsConduitDiameterParam => new ForgeTypeId("autodesk.revit.parameter:rbsConduitDiameterParam");
        public static ForgeTypeId RbsCabletrayWidthParam => new ForgeTypeId("autodesk.revit.parameter:rbsCabletrayWidthParam");
        public static ForgeTypeId RbsCabletrayHeightParam => new ForgeTypeId("autodesk.revit.parameter:rbsCabletrayHeightParam");
        public static ForgeTypeId RbsSystemClassificationParam => new ForgeTypeId("autodesk.revit.parameter:rbsSystemClassificationParam");
        public static ForgeTypeId RbsPipingSystemTypeParam => new ForgeTypeId("autodesk.revit.parameter:rbsPipingSystemTypeParam");
        public static ForgeTypeId RbsDuctSystemTypeParam => new ForgeTypeId("autodesk.revit.parameter:rbsDuctSystemTypeParam");
        public static ForgeTypeId CurveElemLength => new ForgeTypeId("autodesk.revit.parameter:curveElemLength");
        public static ForgeTypeId InstanceElevationParam => new ForgeTypeId("autodesk.revit.parameter:instanceElevationParam");
        public static ForgeTypeId InstanceFreeHostOffsetParam => new ForgeTypeId("autodesk.revit.parameter:instanceFreeHostOffsetParam");
        public static ForgeTypeId FamilyWorkPlaneBased => new ForgeTypeId("autodesk.revit.parameter:familyWorkPlaneBased");
        public static ForgeTypeId FamilyAlwaysVertical => new ForgeTypeId("autodesk.revit.parameter:familyAlwaysVertical");
        public static ForgeTypeId FamilyShared => new ForgeTypeId("autodesk.revit.parameter:familyShared");
        public static ForgeTypeId ViewName => new ForgeTypeId("autodesk.revit.parameter:viewName");
        public static ForgeTypeId ViewPhase => new ForgeTypeId("autodesk.revit.parameter:viewPhase");
        public static ForgeTypeId PhaseCreated => new ForgeTypeId("autodesk.revit.parameter:phaseCreated");
        public static ForgeTypeId DoorWidth => new ForgeTypeId("autodesk.revit.parameter:doorWidth");
        public static ForgeTypeId DoorHeight => new ForgeTypeId("autodesk.revit.parameter:doorHeight");
        public static ForgeTypeId WindowWidth => new ForgeTypeId("autodesk.revit.parameter:windowWidth");
        public static ForgeTypeId WindowHeight => new ForgeTypeId("autodesk.revit.parameter:windowHeight");
        public static ForgeTypeId MaterialName => new ForgeTypeId("autodesk.revit.parameter:materialName");
        public static ForgeTypeId UniformatCode => new ForgeTypeId("autodesk.revit.parameter:uniformatCode");
        public static ForgeTypeId OmniclassCode => new ForgeTypeId("autodesk.revit.parameter:omniclassCode");
        public static ForgeTypeId KeynoteParam => new ForgeTypeId("autodesk.revit.parameter:keynoteParam");
    }

    public static partial class GroupTypeId
    {
        public static ForgeTypeId General => new ForgeTypeId("autodesk.parameter.group:general");
        public static ForgeTypeId Data => new ForgeTypeId("autodesk.parameter.group:data");
        public static ForgeTypeId Text => new ForgeTypeId("autodesk.parameter.group:text");
        public static ForgeTypeId IdentityData => new ForgeTypeId("autodesk.parameter.group:identityData");
        public static ForgeTypeId Constraints => new ForgeTypeId("autodesk.parameter.group:constraints");
        public static ForgeTypeId Geometry => new ForgeTypeId("autodesk.parameter.group:geometry");
        public static ForgeTypeId Graphics => new ForgeTypeId("autodesk.parameter.group:graphics");
        public static ForgeTypeId Materials => new ForgeTypeId("autodesk.parameter.group:materials");
        public static ForgeTypeId Mechanical => new ForgeTypeId("autodesk.parameter.group:mechanical");
        public static ForgeTypeId MechanicalAirflow => new ForgeTypeId("autodesk.parameter.group:mechanicalAirflow");
        public static ForgeTypeId MechanicalLoads => new ForgeTypeId("autodesk.parameter.group:mechanicalLoads");
        public static ForgeTypeId Electrical => new ForgeTypeId("autodesk.parameter.group:electrical");
        public static ForgeTypeId ElectricalLoads => new ForgeTypeId("autodesk.parameter.group:electricalLoads");
        public static ForgeTypeId ElectricalCircuiting => new ForgeTypeId("autodesk.parameter.group:electricalCircuiting");
        public static ForgeTypeId ElectricalLighting => new ForgeTypeId("autodesk.parameter.group:electricalLighting");
        public static ForgeTypeId Plumbing => new ForgeTypeId("autodesk.parameter.group:plumbing");
        public static ForgeTypeId Structural => new ForgeTypeId("autodesk.parameter.group:structural");
        public static ForgeTypeId StructuralAnalysis => new ForgeTypeId("autodesk.parameter.group:structuralAnalysis");
        public static ForgeTypeId AnalysisResults => new ForgeTypeId("autodesk.parameter.group:analysisResults");
        public static ForgeTypeId EnergyAnalysis => new ForgeTypeId("autodesk.parameter.group:energyAnalysis");
        public static ForgeTypeId FireProtection => new ForgeTypeId("autodesk.parameter.group:fireProtection");
        public static ForgeTypeId Phasing => new ForgeTypeId("autodesk.parameter.group:phasing");
        public static ForgeTypeId Visibility => new ForgeTypeId("autodesk.parameter.group:visibility");
        public static ForgeTypeId Construction => new ForgeTypeId("autodesk.parameter.group:construction");
        public static ForgeTypeId Length => new ForgeTypeId("autodesk.parameter.group:length");
        public static ForgeTypeId Flexible => new ForgeTypeId("autodesk.parameter.group:flexible");
        public static ForgeTypeId Ifc => new ForgeTypeId("autodesk.parameter.group:ifc");
        public static ForgeTypeId SegmentsFittings => new ForgeTypeId("autodesk.parameter.group:segmentsFittings");
        public static ForgeTypeId Title => new ForgeTypeId("autodesk.parameter.group:title");
        public static ForgeTypeId GreenBuilding => new ForgeTypeId("autodesk.parameter.group:greenBuilding");
    }

    internal static partial class EnumTables
    {
        internal static readonly Dictionary<DisplayUnitType, string> DisplayUnits = new Dictionary<DisplayUnitType, string>
        {
            { DisplayUnitType.DUT_CUSTOM, "autodesk.unit.unit:custom" },
            { DisplayUnitType.DUT_METERS, "autodesk.unit.unit:meters" },
            { DisplayUnitType.DUT_CENTIMETERS, "autodesk.unit.unit:centimeters" },
            { DisplayUnitType.DUT_MILLIMETERS, "autodesk.unit.unit:millimeters" },
            { DisplayUnitType.DUT_FEET, "autodesk.unit.unit:feet" },
            { DisplayUnitType.DUT_FEET_AND_FRACTIONAL_INCHES, "autodesk.unit.unit:feetFractionalInches" },
            { DisplayUnitType.DUT_FRACTIONAL_INCHES, "autodesk.unit.unit:fractionalInches" },
            { DisplayUnitType.DUT_INCHES, "autodesk.unit.unit:inches" },
            { DisplayUnitType.DUT_ACRES, "autodesk.unit.unit:acres" },
            { DisplayUnitType.DUT_HECTARES, "autodesk.unit.unit:hectares" },
            { DisplayUnitType.DUT_METERS_CENTIMETERS, "autodesk.unit.unit:metersCentimeters" },
            { DisplayUnitType.DUT_CUBIC_YARDS, "autodesk.unit.unit:cubicYards" },
            { DisplayUnitType.DUT_SQUARE_FEET, "autodesk.unit.unit:squareFeet" },
            { DisplayUnitType.DUT_SQUARE_METERS, "autodesk.unit.unit:squareMeters" },
            { DisplayUnitType.DUT_CUBIC_FEET, "autodesk.unit.unit:cubicFeet" },
            { DisplayUnitType.DUT_CUBIC_METERS, "autodesk.unit.unit:cubicMeters" },
            { DisplayUnitType.DUT_DEGREES, "autodesk.unit.unit:degrees" },
            { DisplayUnitType.DUT_DEGREES_MINUTES, "autodesk.unit.unit:degreesMinutes" },
            { DisplayUnitType.DUT_GENERAL, "autodesk.unit.unit:general" },
            { DisplayUnitType.DUT_FIXED, "autodesk.unit.unit:fixed" },
            { DisplayUnitType.DUT_PERCENT, "autodesk.unit.unit:percentage" },
            { DisplayUnitType.DUT_SQUARE_INCHES, "autodesk.unit.unit:squareInches" },
            { DisplayUnitType.DUT_SQUARE_CENTIMETERS, "autodesk.unit.unit:squareCentimeters" },
            { DisplayUnitType.DUT_SQUARE_MILLIMETERS, "autodesk.unit.unit:squareMillimeters" },
            { DisplayUnitType.DUT_CUBIC_INCHES, "autodesk.unit.unit:cubicInches" },
            { DisplayUnitType.DUT_CUBIC_CENTIMETERS, "autodesk.unit.unit:cubicCentimeters" },
            { DisplayUnitType.DUT_CUBIC_MILLIMETERS, "autodesk.unit.unit:cubicMillimeters" },
            { DisplayUnitType.DUT_LITERS, "autodesk.unit.unit:liters" },
            { DisplayUnitType.DUT_US_GALLONS, "autodesk.unit.unit:usGallons" },
            { DisplayUnitType.DUT_KILOGRAMS_PER_CUBIC_METER, "autodesk.unit.unit:kilogramsPerCubicMeter" },
            { DisplayUnitType.DUT_POUNDS_MASS_PER_CUBIC_FOOT, "autodesk.unit.unit:poundsMassPerCubicFoot" },
            { DisplayUnitType.DUT_POUNDS_MASS_PER_CUBIC_INCH, "autodesk.unit.unit:poundsMassPerCubicInch" },
            { DisplayUnitType.DUT_BT_US, "autodesk.unit.unit:britishThermalUnits" },
            { DisplayUnitType.DUT_CALORIES, "autodesk.unit.unit:calories" },
            { DisplayUnitType.DUT_KILOCALORIES, "autodesk.unit.unit:kilocalories" },
            { DisplayUnitType.DUT_JOULES, "autodesk.unit.unit:joules" },
            { DisplayUnitType.DUT_KILOWATT_HOURS, "autodesk.unit.unit:kilowattHours" },
            { DisplayUnitType.DUT_THERMS, "autodesk.unit.unit:therms" },
            { DisplayUnitType.DUT_INCHES_OF_WATER60_DEGREES_FAHRENHEIT_PER100, "autodesk.unit.unit:inchesOfWater60DegreesFahrenheitPer100Feet" },
            { DisplayUnitType.DUT_PASCALS_PER_METER, "autodesk.unit.unit:pascalsPerMeter" },
            { DisplayUnitType.DUT_WATTS, "autodesk.unit.unit:watts" },
            { DisplayUnitType.DUT_KILOWATTS, "autodesk.unit.unit:kilowatts" },
            { DisplayUnitType.DUT_BT_US_PER_SECOND, "autodesk.unit.unit:britishThermalUnitsPerSecond" },
            { DisplayUnitType.DUT_BT_US_PER_HOUR, "autodesk.unit.unit:britishThermalUnitsPerHour" },
            { DisplayUnitType.DUT_CALORIES_PER_SECOND, "autodesk.unit.unit:caloriesPerSecond" },
            { DisplayUnitType.DUT_KILOCALORIES_PER_SECOND, "autodesk.unit.unit:kilocaloriesPerSecond" },
            { DisplayUnitType.DUT_WATTS_PER_SQUARE_FOOT, "autodesk.unit.unit:wattsPerSquareFoot" },
            { DisplayUnitType.DUT_WATTS_PER_SQUARE_METER, "autodesk.unit.unit:wattsPerSquareMeter" },
            { DisplayUnitType.DUT_INCHES_OF_WATER60_DEGREES_FAHRENHEIT, "autodesk.unit.unit:inchesOfWater60DegreesFahrenheit" },
            { DisplayUnitType.DUT_PASCALS, "autodesk.unit.unit:pascals" },
            { DisplayUnitType.DUT_KILOPASCALS, "autodesk.unit.unit:kilopascals" },
            { DisplayUnitType.DUT_MEGAPASCALS, "autodesk.unit.unit:megapascals" },
            { DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_INCH, "autodesk.unit.unit:poundsForcePerSquareInch" },
            { DisplayUnitType.DUT_INCHES_OF_MERCURY32_DEGREES_FAHRENHEIT, "autodesk.unit.unit:inchesOfMercury32DegreesFahrenheit" },
            { DisplayUnitType.DUT_MILLIMETERS_OF_MERCURY, "autodesk.unit.unit:millimetersOfMercury" },
            { DisplayUnitType.DUT_ATMOSPHERES, "autodesk.unit.unit:atmospheres" },
            { DisplayUnitType.DUT_BARS, "autodesk.unit.unit:bars" },
            { DisplayUnitType.DUT_FAHRENHEIT, "autodesk.unit.unit:fahrenheit" },
            { DisplayUnitType.DUT_CELSIUS, "autodesk.unit.unit:celsius" },
            { DisplayUnitType.DUT_KELVIN, "autodesk.unit.unit:kelvin" },
            { DisplayUnitType.DUT_RANKINE, "autodesk.unit.unit:rankine" },
            { DisplayUnitType.DUT_FEET_PER_MINUTE, "autodesk.unit.unit:feetPerMinute" },
            { DisplayUnitType.DUT_METERS_PER_SECOND, "autodesk.unit.unit:metersPerSecond" },
            { DisplayUnitType.DUT_CENTIMETERS_PER_MINUTE, "autodesk.unit.unit:centimetersPerMinute" },
            { DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE, "autodesk.unit.unit:cubicFeetPerMinute" },
            { DisplayUnitType.DUT_LITERS_PER_SECOND, "autodesk.unit.unit:litersPerSecond" },
            { DisplayUnitType.DUT_CUBIC_METERS_PER_SECOND, "autodesk.unit.unit:cubicMetersPerSecond" },
            { DisplayUnitType.DUT_CUBIC_METERS_PER_HOUR, "autodesk.unit.unit:cubicMetersPerHour" },
            { DisplayUnitType.DUT_US_GALLONS_PER_MINUTE, "autodesk.unit.unit:usGallonsPerMinute" },
            { DisplayUnitType.DUT_US_GALLONS_PER_HOUR, "autodesk.unit.unit:usGallonsPerHour" },
            { DisplayUnitType.DUT_AMPERES, "autodesk.unit.unit:amperes" },
            { DisplayUnitType.DUT_KILOAMPERES, "autodesk.unit.unit:kiloamperes" },
            { DisplayUnitType.DUT_MILLIAMPERES, "autodesk.unit.unit:milliamperes" },
            { DisplayUnitType.DUT_VOLTS, "autodesk.unit.unit:volts" },
            { DisplayUnitType.DUT_KILOVOLTS, "autodesk.unit.unit:kilovolts" },
            { DisplayUnitType.DUT_MILLIVOLTS, "autodesk.unit.unit:millivolts" },
            { DisplayUnitType.DUT_HERTZ, "autodesk.unit.unit:hertz" },
            { DisplayUnitType.DUT_CYCLES_PER_SECOND, "autodesk.unit.unit:cyclesPerSecond" },
            { DisplayUnitType.DUT_LUX, "autodesk.unit.unit:lux" },
            { DisplayUnitType.DUT_FOOTCANDLES, "autodesk.unit.unit:footcandles" },
            { DisplayUnitType.DUT_FOOTLAMBERTS, "autodesk.unit.unit:footlamberts" },
            { DisplayUnitType.DUT_CANDELAS_PER_SQUARE_METER, "autodesk.unit.unit:candelasPerSquareMeter" },
            { DisplayUnitType.DUT_CANDELAS, "autodesk.unit.unit:candelas" },
            { DisplayUnitType.DUT_LUMENS, "autodesk.unit.unit:lumens" },
            { DisplayUnitType.DUT_VOLT_AMPERES, "autodesk.unit.unit:voltAmperes" },
            { DisplayUnitType.DUT_KILOVOLT_AMPERES, "autodesk.unit.unit:kilovoltAmperes" },
            { DisplayUnitType.DUT_HORSEPOWER, "autodesk.unit.unit:horsepower" },
            { DisplayUnitType.DUT_NEWTONS, "autodesk.unit.unit:newtons" },
            { DisplayUnitType.DUT_DEKANEWTONS, "autodesk.unit.unit:dekanewtons" },
            { DisplayUnitType.DUT_KILONEWTONS, "autodesk.unit.unit:kilonewtons" },
            { DisplayUnitType.DUT_MEGANEWTONS, "autodesk.unit.unit:meganewtons" },
            { DisplayUnitType.DUT_KIPS, "autodesk.unit.unit:kips" },
            { DisplayUnitType.DUT_KILOGRAMS_FORCE, "autodesk.unit.unit:kilogramsForce" },
            { DisplayUnitType.DUT_TONNES_FORCE, "autodesk.unit.unit:tonnesForce" },
            { DisplayUnitType.DUT_POUNDS_FORCE, "autodesk.unit.unit:poundsForce" },
            { DisplayUnitType.DUT_NEWTONS_PER_METER, "autodesk.unit.unit:newtonsPerMeter" },
            { DisplayUnitType.DUT_DEKANEWTONS_PER_METER, "autodesk.unit.unit:dekanewtonsPerMeter" },
            { DisplayUnitType.DUT_KILONEWTONS_PER_METER, "autodesk.unit.unit:kilonewtonsPerMeter" },
            { DisplayUnitType.DUT_MEGANEWTONS_PER_METER, "autodesk.unit.unit:meganewtonsPerMeter" },
            { DisplayUnitType.DUT_KIPS_PER_FOOT, "autodesk.unit.unit:kipsPerFoot" },
            { DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_METER, "autodesk.unit.unit:kilogramsForcePerMeter" },
            { DisplayUnitType.DUT_TONNES_FORCE_PER_METER, "autodesk.unit.unit:tonnesForcePerMeter" },
            { DisplayUnitType.DUT_POUNDS_FORCE_PER_FOOT, "autodesk.unit.unit:poundsForcePerFoot" },
            { DisplayUnitType.DUT_NEWTONS_PER_SQUARE_METER, "autodesk.unit.unit:newtonsPerSquareMeter" },
            { DisplayUnitType.DUT_DEKANEWTONS_PER_SQUARE_METER, "autodesk.unit.unit:dekanewtonsPerSquareMeter" },
            { DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_METER, "autodesk.unit.unit:kilonewtonsPerSquareMeter" },
            { DisplayUnitType.DUT_MEGANEWTONS_PER_SQUARE_METER, "autodesk.unit.unit:meganewtonsPerSquareMeter" },
            { DisplayUnitType.DUT_KIPS_PER_SQUARE_FOOT, "autodesk.unit.unit:kipsPerSquareFoot" },
            { DisplayUnitType.DUT_KILOGRAMS_FORCE_PER_SQUARE_METER, "autodesk.unit.unit:kilogramsForcePerSquareMeter" },
            { DisplayUnitType.DUT_TONNES_FORCE_PER_SQUARE_METER, "autodesk.unit.unit:tonnesForcePerSquareMeter" },
            { DisplayUnitType.DUT_POUNDS_FORCE_PER_SQUARE_FOOT, "autodesk.unit.unit:poundsForcePerSquareFoot" },
            { DisplayUnitType.DUT_NEWTON_METERS, "autodesk.unit.unit:newtonMeters" },
            { DisplayUnitType.DUT_DEKANEWTON_METERS, "autodesk.unit.unit:dekanewtonMeters" },
            { DisplayUnitType.DUT_KILONEWTON_METERS, "autodesk.unit.unit:kilonewtonMeters" },
            { DisplayUnitType.DUT_MEGANEWTON_METERS, "autodesk.unit.unit:meganewtonMeters" },
            { DisplayUnitType.DUT_KIP_FEET, "autodesk.unit.unit:kipFeet" },
            { DisplayUnitType.DUT_KILOGRAM_FORCE_METERS, "autodesk.unit.unit:kilogramForceMeters" },
            { DisplayUnitType.DUT_TONNE_FORCE_METERS, "autodesk.unit.unit:tonneForceMeters" },
            { DisplayUnitType.DUT_POUND_FORCE_FEET, "autodesk.unit.unit:poundForceFeet" },
            { DisplayUnitType.DUT_METERS_PER_KILONEWTON, "autodesk.unit.unit:metersPerKilonewton" },
            { DisplayUnitType.DUT_FEET_PER_KIP, "autodesk.unit.unit:feetPerKip" },
            { DisplayUnitType.DUT_SQUARE_METERS_PER_KILONEWTON, "autodesk.unit.unit:squareMetersPerKilonewton" },
            { DisplayUnitType.DUT_SQUARE_FEET_PER_KIP, "autodesk.unit.unit:squareFeetPerKip" },
            { DisplayUnitType.DUT_CUBIC_METERS_PER_KILONEWTON, "autodesk.unit.unit:cubicMetersPerKilonewton" },
            { DisplayUnitType.DUT_CUBIC_FEET_PER_KIP, "autodesk.unit.unit:cubicFeetPerKip" },
            { DisplayUnitType.DUT_INVERSE_KILONEWTONS, "autodesk.unit.unit:inverseKilonewtons" },
            { DisplayUnitType.DUT_INVERSE_KIPS, "autodesk.unit.unit:inverseKips" },
            { DisplayUnitType.DUT_FEET_OF_WATER392_DEGREES_FAHRENHEIT_PER100_FEET, "autodesk.unit.unit:feetOfWater39_2DegreesFahrenheitPer100Feet" },
            { DisplayUnitType.DUT_FEET_OF_WATER392_DEGREES_FAHRENHEIT, "autodesk.unit.unit:feetOfWater39_2DegreesFahrenheit" },
            { DisplayUnitType.DUT_PASCAL_SECONDS, "autodesk.unit.unit:pascalSeconds" },
            { DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT_SECOND, "autodesk.unit.unit:poundsMassPerFootSecond" },
            { DisplayUnitType.DUT_CENTIPOISES, "autodesk.unit.unit:centipoises" },
            { DisplayUnitType.DUT_FEET_PER_SECOND, "autodesk.unit.unit:feetPerSecond" },
            { DisplayUnitType.DUT_KIPS_PER_SQUARE_INCH, "autodesk.unit.unit:kipsPerSquareInch" },
            { DisplayUnitType.DUT_KILONEWTONS_PER_CUBIC_METER, "autodesk.unit.unit:kilonewtonsPerCubicMeter" },
            { DisplayUnitType.DUT_POUNDS_FORCE_PER_CUBIC_FOOT, "autodesk.unit.unit:poundsForcePerCubicFoot" },
            { DisplayUnitType.DUT_KIPS_PER_CUBIC_INCH, "autodesk.unit.unit:kipsPerCubicInch" },
            { DisplayUnitType.DUT_INVERSE_DEGREES_FAHRENHEIT, "autodesk.unit.unit:inverseDegreesFahrenheit" },
            { DisplayUnitType.DUT_INVERSE_DEGREES_CELSIUS, "autodesk.unit.unit:inverseDegreesCelsius" },
            { DisplayUnitType.DUT_NEWTON_METERS_PER_METER, "autodesk.unit.unit:newtonMetersPerMeter" },
            { DisplayUnitType.DUT_DEKANEWTON_METERS_PER_METER, "autodesk.unit.unit:dekanewtonMetersPerMeter" },
            { DisplayUnitType.DUT_KILONEWTON_METERS_PER_METER, "autodesk.unit.unit:kilonewtonMetersPerMeter" },
            { DisplayUnitType.DUT_MEGANEWTON_METERS_PER_METER, "autodesk.unit.unit:meganewtonMetersPerMeter" },
            { DisplayUnitType.DUT_KIP_FEET_PER_FOOT, "autodesk.unit.unit:kipFeetPerFoot" },
            { DisplayUnitType.DUT_KILOGRAM_FORCE_METERS_PER_METER, "autodesk.unit.unit:kilogramForceMetersPerMeter" },
            { DisplayUnitType.DUT_TONNE_FORCE_METERS_PER_METER, "autodesk.unit.unit:tonneForceMetersPerMeter" },
            { DisplayUnitType.DUT_POUND_FORCE_FEET_PER_FOOT, "autodesk.unit.unit:poundForceFeetPerFoot" },
            { DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT_HOUR, "autodesk.unit.unit:poundsMassPerFootHour" },
            { DisplayUnitType.DUT_KIPS_PER_INCH, "autodesk.unit.unit:kipsPerInch" },
            { DisplayUnitType.DUT_KIPS_PER_CUBIC_FOOT, "autodesk.unit.unit:kipsPerCubicFoot" },
            { DisplayUnitType.DUT_KIP_FEET_PER_DEGREE, "autodesk.unit.unit:kipFeetPerDegree" },
            { DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE, "autodesk.unit.unit:kilonewtonMetersPerDegree" },
            { DisplayUnitType.DUT_KIP_FEET_PER_DEGREE_PER_FOOT, "autodesk.unit.unit:kipFeetPerDegreePerFoot" },
            { DisplayUnitType.DUT_KILONEWTON_METERS_PER_DEGREE_PER_METER, "autodesk.unit.unit:kilonewtonMetersPerDegreePerMeter" },
            { DisplayUnitType.DUT_WATTS_PER_SQUARE_METER_KELVIN, "autodesk.unit.unit:wattsPerSquareMeterKelvin" },
            { DisplayUnitType.DUT_BT_US_PER_HOUR_SQUARE_FOOT_DEGREE_FAHRENHEIT, "autodesk.unit.unit:britishThermalUnitsPerHourSquareFootDegreeFahrenheit" },
            { DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_PER_SQUARE_FOOT, "autodesk.unit.unit:cubicFeetPerMinuteSquareFoot" },
            { DisplayUnitType.DUT_LITERS_PER_SECOND_PER_SQUARE_METER, "autodesk.unit.unit:litersPerSecondSquareMeter" },
            { DisplayUnitType.DUT_RATIO_TO10, "autodesk.unit.unit:ratioTo10" },
            { DisplayUnitType.DUT_RATIO_TO12, "autodesk.unit.unit:ratioTo12" },
            { DisplayUnitType.DUT_DEGREES_SLOPE, "autodesk.unit.unit:slopeDegrees" },
            { DisplayUnitType.DUT_RISE_TO12_INCHES, "autodesk.unit.unit:riseDividedBy12Inches" },
            { DisplayUnitType.DUT_RISE_TO1_FOOT, "autodesk.unit.unit:riseDividedBy1Foot" },
            { DisplayUnitType.DUT_RISE_TO1000_MILLIMETERS, "autodesk.unit.unit:riseDividedBy1000Millimeters" },
            { DisplayUnitType.DUT_WATTS_PER_CUBIC_FOOT, "autodesk.unit.unit:wattsPerCubicFoot" },
            { DisplayUnitType.DUT_WATTS_PER_CUBIC_METER, "autodesk.unit.unit:wattsPerCubicMeter" },
            { DisplayUnitType.DUT_BT_US_PER_HOUR_SQUARE_FOOT, "autodesk.unit.unit:britishThermalUnitsPerHourSquareFoot" },
            { DisplayUnitType.DUT_BT_US_PER_HOUR_CUBIC_FOOT, "autodesk.unit.unit:britishThermalUnitsPerHourCubicFoot" },
            { DisplayUnitType.DUT_TONS_OF_REFRIGERATION, "autodesk.unit.unit:tonsOfRefrigeration" },
            { DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_CUBIC_FOOT, "autodesk.unit.unit:cubicFeetPerMinuteCubicFoot" },
            { DisplayUnitType.DUT_LITERS_PER_SECOND_CUBIC_METER, "autodesk.unit.unit:litersPerSecondCubicMeter" },
            { DisplayUnitType.DUT_CUBIC_FEET_PER_MINUTE_PER_TONS_OF_REFRIGERATION, "autodesk.unit.unit:cubicFeetPerMinuteTonOfRefrigeration" },
            { DisplayUnitType.DUT_LITERS_PER_SECOND_PER_KILOWATT, "autodesk.unit.unit:litersPerSecondKilowatt" },
            { DisplayUnitType.DUT_SQUARE_FEET_PER_TONS_OF_REFRIGERATION, "autodesk.unit.unit:squareFeetPerTonOfRefrigeration" },
            { DisplayUnitType.DUT_SQUARE_METERS_PER_KILOWATT, "autodesk.unit.unit:squareMetersPerKilowatt" },
            { DisplayUnitType.DUT_CURRENCY, "autodesk.unit.unit:currency" },
            { DisplayUnitType.DUT_LUMENS_PER_WATT, "autodesk.unit.unit:lumensPerWatt" },
            { DisplayUnitType.DUT_SQUARE_FEET_PER1000_BTU_PER_HOUR, "autodesk.unit.unit:squareFeetPer1000BritishThermalUnitsPerHour" },
            { DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_CENTIMETER, "autodesk.unit.unit:kilonewtonsPerSquareCentimeter" },
            { DisplayUnitType.DUT_NEWTONS_PER_SQUARE_MILLIMETER, "autodesk.unit.unit:newtonsPerSquareMillimeter" },
            { DisplayUnitType.DUT_KILONEWTONS_PER_SQUARE_MILLIMETER, "autodesk.unit.unit:kilonewtonsPerSquareMillimeter" },
            { DisplayUnitType.DUT_RISE_TO120_INCHES, "autodesk.unit.unit:riseDividedBy120Inches" },
            { DisplayUnitType.DUT_ONE_TO_RATIO, "autodesk.unit.unit:oneToRatio" },
            { DisplayUnitType.DUT_RISE_TO10_FEET, "autodesk.unit.unit:riseDividedBy10Feet" },
            { DisplayUnitType.DUT_H_SQUARE_FOOT_DEGREES_FAHRENHEIT_PER_BTU, "autodesk.unit.unit:hourSquareFootDegreesFahrenheitPerBritishThermalUnit" },
            { DisplayUnitType.DUT_SQUARE_METER_KELVINS_PER_WATT, "autodesk.unit.unit:squareMeterKelvinsPerWatt" },
            { DisplayUnitType.DUT_BTU_PER_DEGREE_FAHRENHEIT, "autodesk.unit.unit:britishThermalUnitsPerDegreeFahrenheit" },
            { DisplayUnitType.DUT_JOULES_PER_KELVIN, "autodesk.unit.unit:joulesPerKelvin" },
            { DisplayUnitType.DUT_KILOJOULES_PER_KELVIN, "autodesk.unit.unit:kilojoulesPerKelvin" },
            { DisplayUnitType.DUT_KILOGRAMS, "autodesk.unit.unit:kilograms" },
            { DisplayUnitType.DUT_TONNES, "autodesk.unit.unit:tonnes" },
            { DisplayUnitType.DUT_POUNDS_MASS, "autodesk.unit.unit:poundsMass" },
            { DisplayUnitType.DUT_METERS_PER_SECOND_SQUARED, "autodesk.unit.unit:metersPerSecondSquared" },
            { DisplayUnitType.DUT_KILOMETERS_PER_SECOND_SQUARED, "autodesk.unit.unit:kilometersPerSecondSquared" },
            { DisplayUnitType.DUT_INCHES_PER_SECOND_SQUARED, "autodesk.unit.unit:inchesPerSecondSquared" },
            { DisplayUnitType.DUT_FEET_PER_SECOND_SQUARED, "autodesk.unit.unit:feetPerSecondSquared" },
            { DisplayUnitType.DUT_MILES_PER_SECOND_SQUARED, "autodesk.unit.unit:milesPerSecondSquared" },
            { DisplayUnitType.DUT_FEET_TO_THE_FOURTH_POWER, "autodesk.unit.unit:feetToTheFourthPower" },
            { DisplayUnitType.DUT_INCHES_TO_THE_FOURTH_POWER, "autodesk.unit.unit:inchesToTheFourthPower" },
            { DisplayUnitType.DUT_MILLIMETERS_TO_THE_FOURTH_POWER, "autodesk.unit.unit:millimetersToTheFourthPower" },
            { DisplayUnitType.DUT_CENTIMETERS_TO_THE_FOURTH_POWER, "autodesk.unit.unit:centimetersToTheFourthPower" },
            { DisplayUnitType.DUT_METERS_TO_THE_FOURTH_POWER, "autodesk.unit.unit:metersToTheFourthPower" },
            { DisplayUnitType.DUT_FEET_TO_THE_SIXTH_POWER, "autodesk.unit.unit:feetToTheSixthPower" },
            { DisplayUnitType.DUT_INCHES_TO_THE_SIXTH_POWER, "autodesk.unit.unit:inchesToTheSixthPower" },
            { DisplayUnitType.DUT_MILLIMETERS_TO_THE_SIXTH_POWER, "autodesk.unit.unit:millimetersToTheSixthPower" },
            { DisplayUnitType.DUT_CENTIMETERS_TO_THE_SIXTH_POWER, "autodesk.unit.unit:centimetersToTheSixthPower" },
            { DisplayUnitType.DUT_METERS_TO_THE_SIXTH_POWER, "autodesk.unit.unit:metersToTheSixthPower" },
            { DisplayUnitType.DUT_SQUARE_FEET_PER_FOOT, "autodesk.unit.unit:squareFeetPerFoot" },
            { DisplayUnitType.DUT_SQUARE_INCHES_PER_FOOT, "autodesk.unit.unit:squareInchesPerFoot" },
            { DisplayUnitType.DUT_SQUARE_MILLIMETERS_PER_METER, "autodesk.unit.unit:squareMillimetersPerMeter" },
            { DisplayUnitType.DUT_SQUARE_CENTIMETERS_PER_METER, "autodesk.unit.unit:squareCentimetersPerMeter" },
            { DisplayUnitType.DUT_SQUARE_METERS_PER_METER, "autodesk.unit.unit:squareMetersPerMeter" },
            { DisplayUnitType.DUT_KILOGRAMS_PER_METER, "autodesk.unit.unit:kilogramsPerMeter" },
            { DisplayUnitType.DUT_POUNDS_MASS_PER_FOOT, "autodesk.unit.unit:poundsMassPerFoot" },
            { DisplayUnitType.DUT_RADIANS, "autodesk.unit.unit:radians" },
            { DisplayUnitType.DUT_GRADIANS, "autodesk.unit.unit:gradians" },
            { DisplayUnitType.DUT_RADIANS_PER_SECOND, "autodesk.unit.unit:radiansPerSecond" },
            { DisplayUnitType.DUT_MILLISECONDS, "autodesk.unit.unit:milliseconds" },
            { DisplayUnitType.DUT_SECONDS, "autodesk.unit.unit:seconds" },
            { DisplayUnitType.DUT_MINUTES, "autodesk.unit.unit:minutes" },
            { DisplayUnitType.DUT_HOURS, "autodesk.unit.unit:hours" },
            { DisplayUnitType.DUT_KILOMETERS_PER_HOUR, "autodesk.unit.unit:kilometersPerHour" },
            { DisplayUnitType.DUT_MILES_PER_HOUR, "autodesk.unit.unit:milesPerHour" },
            { DisplayUnitType.DUT_KILOJOULES, "autodesk.unit.unit:kilojoules" },
            { DisplayUnitType.DUT_KILOGRAMS_PER_SQUARE_METER, "autodesk.unit.unit:kilogramsPerSquareMeter" },
            { DisplayUnitType.DUT_POUNDS_MASS_PER_SQUARE_FOOT, "autodesk.unit.unit:poundsMassPerSquareFoot" },
            { DisplayUnitType.DUT_WATTS_PER_METER_KELVIN, "autodesk.unit.unit:wattsPerMeterKelvin" },
            { DisplayUnitType.DUT_JOULES_PER_GRAM_DEGREE_CELSIUS, "autodesk.unit.unit:joulesPerGramDegreeCelsius" },
            { DisplayUnitType.DUT_JOULES_PER_GRAM, "autodesk.unit.unit:joulesPerGram" },
            { DisplayUnitType.DUT_NANOGRAMS_PER_PASCAL_SECOND_SQUARE_METER, "autodesk.unit.unit:nanogramsPerPascalSecondSquareMeter" },
            { DisplayUnitType.DUT_OHM_METERS, "autodesk.unit.unit:ohmMeters" },
            { DisplayUnitType.DUT_BTU_PER_HR_SQUARE_FOOT_FAHRENHEIT_PER_IN, "autodesk.unit.unit:britishThermalUnitsPerHourFootDegreeFahrenheit" },
            { DisplayUnitType.DUT_BTU_PER_POUND_FAHRENHEIT, "autodesk.unit.unit:britishThermalUnitsPerPoundDegreeFahrenheit" },
            { DisplayUnitType.DUT_BTU_PER_POUND, "autodesk.unit.unit:britishThermalUnitsPerPound" },
            { DisplayUnitType.DUT_GRAINS_PER_HOUR_SQUARE_FOOT_INCH_MERCURY, "autodesk.unit.unit:grainsPerHourSquareFootInchMercury" },
            { DisplayUnitType.DUT_PER_MILLE, "autodesk.unit.unit:perMille" },
            { DisplayUnitType.DUT_DECIMETERS, "autodesk.unit.unit:decimeters" },
            { DisplayUnitType.DUT_JOULES_PER_KILOGRAM_DEGREE_CELSIUS, "autodesk.unit.unit:joulesPerKilogramDegreeCelsius" },
            { DisplayUnitType.DUT_MICROMETERS_PER_METER_DEGREE_CELSIUS, "autodesk.unit.unit:micrometersPerMeterDegreeCelsius" },
            { DisplayUnitType.DUT_MICROINCHES_PER_INCH_DEGREE_FAHRENHEIT, "autodesk.unit.unit:microinchesPerInchDegreeFahrenheit" },
            { DisplayUnitType.DUT_US_TONNES_MASS, "autodesk.unit.unit:usTonnesMass" },
            { DisplayUnitType.DUT_US_TONNES_FORCE, "autodesk.unit.unit:usTonnesForce" },
            { DisplayUnitType.DUT_LITERS_PER_MINUTE, "autodesk.unit.unit:litersPerMinute" },
            { DisplayUnitType.DUT_FAHRENHEIT_INTERVAL, "autodesk.unit.unit:fahrenheitInterval" },
            { DisplayUnitType.DUT_CELSIUS_INTERVAL, "autodesk.unit.unit:celsiusInterval" },
            { DisplayUnitType.DUT_KELVIN_INTERVAL, "autodesk.unit.unit:kelvinInterval" },
            { DisplayUnitType.DUT_RANKINE_INTERVAL, "autodesk.unit.unit:rankineInterval" },
        };

        internal static readonly Dictionary<UnitType, string> UnitTypes = new Dictionary<UnitType, string>
        {
            { UnitType.UT_Custom, "autodesk.spec.aec:custom" },
            { UnitType.UT_Length, "autodesk.spec.aec:length" },
            { UnitType.UT_Area, "autodesk.spec.aec:area" },
            { UnitType.UT_Volume, "autodesk.spec.aec:volume" },
            { UnitType.UT_Angle, "autodesk.spec.aec:angle" },
            { UnitType.UT_Number, "autodesk.spec.aec:number" },
            { UnitType.UT_SheetLength, "autodesk.spec.aec:sheetLength" },
            { UnitType.UT_SiteAngle, "autodesk.spec.aec:siteAngle" },
            { UnitType.UT_HVAC_Density, "autodesk.spec.aec:hvacDensity" },
            { UnitType.UT_HVAC_Energy, "autodesk.spec.aec:hvacEnergy" },
            { UnitType.UT_HVAC_Friction, "autodesk.spec.aec:hvacFriction" },
            { UnitType.UT_HVAC_Power, "autodesk.spec.aec:hvacPower" },
            { UnitType.UT_HVAC_PowerDensity, "autodesk.spec.aec:hvacPowerDensity" },
            { UnitType.UT_HVAC_Pressure, "autodesk.spec.aec:hvacPressure" },
            { UnitType.UT_HVAC_Temperature, "autodesk.spec.aec:hvacTemperature" },
            { UnitType.UT_HVAC_Velocity, "autodesk.spec.aec:hvacVelocity" },
            { UnitType.UT_Airflow, "autodesk.spec.aec:airFlow" },
            { UnitType.UT_DuctSize, "autodesk.spec.aec:ductSize" },
            { UnitType.UT_CrossSection, "autodesk.spec.aec:crossSection" },
            { UnitType.UT_HeatGain, "autodesk.spec.aec:heatGain" },
            { UnitType.UT_Currency, "autodesk.spec.aec:currency" },
            { UnitType.UT_Electrical_Current, "autodesk.spec.aec:current" },
            { UnitType.UT_Electrical_Potential, "autodesk.spec.aec:electricalPotential" },
            { UnitType.UT_Electrical_Frequency, "autodesk.spec.aec:electricalFrequency" },
            { UnitType.UT_Electrical_Illuminance, "autodesk.spec.aec:illuminance" },
            { UnitType.UT_Electrical_LuminousFlux, "autodesk.spec.aec:luminousFlux" },
            { UnitType.UT_Electrical_Power, "autodesk.spec.aec:electricalPower" },
            { UnitType.UT_HVAC_Roughness, "autodesk.spec.aec:hvacRoughness" },
            { UnitType.UT_Structural_Force, "autodesk.spec.aec:force" },
            { UnitType.UT_Structural_LinearForce, "autodesk.spec.aec:linearForce" },
            { UnitType.UT_Structural_AreaForce, "autodesk.spec.aec:areaForce" },
            { UnitType.UT_Structural_Moment, "autodesk.spec.aec:moment" },
            { UnitType.UT_Structural_ForceScale, "autodesk.spec.aec:forceScale" },
            { UnitType.UT_Structural_LinearForceScale, "autodesk.spec.aec:linearForceScale" },
            { UnitType.UT_Structural_AreaForceScale, "autodesk.spec.aec:areaForceScale" },
            { UnitType.UT_Structural_MomentScale, "autodesk.spec.aec:momentScale" },
            { UnitType.UT_ApparentPower, "autodesk.spec.aec:apparentPower" },
            { UnitType.UT_PowerDensity, "autodesk.spec.aec:electricalPowerDensity" },
            { UnitType.UT_PipingDensity, "autodesk.spec.aec:pipingDensity" },
            { UnitType.UT_Piping_Flow, "autodesk.spec.aec:flow" },
            { UnitType.UT_PipingFriction, "autodesk.spec.aec:pipingFriction" },
            { UnitType.UT_PipingPressure, "autodesk.spec.aec:pipingPressure" },
            { UnitType.UT_PipingTemperature, "autodesk.spec.aec:pipingTemperature" },
            { UnitType.UT_PipingVelocity, "autodesk.spec.aec:pipingVelocity" },
            { UnitType.UT_PipingViscosity, "autodesk.spec.aec:pipingViscosity" },
            { UnitType.UT_PipeSize, "autodesk.spec.aec:pipeSize" },
            { UnitType.UT_PipingRoughness, "autodesk.spec.aec:pipingRoughness" },
            { UnitType.UT_Structural_Stress, "autodesk.spec.aec:stress" },
            { UnitType.UT_Structural_Section_Property_2D, "autodesk.spec.aec:unitWeight" },
            { UnitType.UT_Structural_ThermalExpansionCoeff, "autodesk.spec.aec:thermalExpansionCoefficient" },
            { UnitType.UT_Structural_LinearMoment, "autodesk.spec.aec:linearMoment" },
            { UnitType.UT_Structural_LinearMomentScale, "autodesk.spec.aec:linearMomentScale" },
            { UnitType.UT_Structural_PointSpringCoefficient, "autodesk.spec.aec:pointSpringCoefficient" },
            { UnitType.UT_Structural_RotationalPointSpringCoefficient, "autodesk.spec.aec:rotationalPointSpringCoefficient" },
            { UnitType.UT_Structural_LineSprintCoefficient, "autodesk.spec.aec:lineSpringCoefficient" },
            { UnitType.UT_Structural_RotationalLineSpringCoefficient, "autodesk.spec.aec:rotationalLineSpringCoefficient" },
            { UnitType.UT_Structural_AreaForcetScale, "autodesk.spec.aec:areaForceScale" },
            { UnitType.UT_Piping_Module, "autodesk.spec.aec:pipingVolume" },
            { UnitType.UT_HVAC_Viscosity, "autodesk.spec.aec:hvacViscosity" },
            { UnitType.UT_HVAC_HeatTransferCoeff, "autodesk.spec.aec:heatTransferCoefficient" },
            { UnitType.UT_HVAC_AirflowDensity, "autodesk.spec.aec:airFlowDensity" },
            { UnitType.UT_HVAC_SlopeArea, "autodesk.spec.aec:slope" },
            { UnitType.UT_HVAC_CoolingLoad, "autodesk.spec.aec:coolingLoad" },
            { UnitType.UT_HVAC_CoolingLoadDividedByArea, "autodesk.spec.aec:coolingLoadDividedByArea" },
            { UnitType.UT_HVAC_CoolingLoadDividedByVolume, "autodesk.spec.aec:coolingLoadDividedByVolume" },
            { UnitType.UT_HVAC_HeatingLoad, "autodesk.spec.aec:heatingLoad" },
            { UnitType.UT_HVAC_HeatingLoadDividedByArea, "autodesk.spec.aec:heatingLoadDividedByArea" },
            { UnitType.UT_HVAC_HeatingLoadDividedByVolume, "autodesk.spec.aec:heatingLoadDividedByVolume" },
            { UnitType.UT_HVAC_AirflowDividedByVolume, "autodesk.spec.aec:airFlowDividedByVolume" },
            { UnitType.UT_HVAC_AirflowDividedByCoolingLoad, "autodesk.spec.aec:airFlowDividedByCoolingLoad" },
            { UnitType.UT_HVAC_AreaDividedByCoolingLoad, "autodesk.spec.aec:areaDividedByCoolingLoad" },
            { UnitType.UT_Electrical_WireSize, "autodesk.spec.aec:wireDiameter" },
            { UnitType.UT_HVAC_Slope, "autodesk.spec.aec:hvacSlope" },
            { UnitType.UT_Piping_Slope, "autodesk.spec.aec:pipingSlope" },
            { UnitType.UT_Electrical_Illuminance_Luminance_Efficacy, "autodesk.spec.aec:efficacy" },
            { UnitType.UT_Electrical_Illuminance_Luminance_Wattage, "autodesk.spec.aec:wattage" },
            { UnitType.UT_Electrical_Illuminance_Luminance_ColorTemperature, "autodesk.spec.aec:colorTemperature" },
            { UnitType.UT_Structural_Weight, "autodesk.spec.aec:decimalSheetLength" },
            { UnitType.UT_Electrical_Illuminance_Luminance_LuminousIntensity, "autodesk.spec.aec:luminousIntensity" },
            { UnitType.UT_Electrical_Illuminance_Luminance, "autodesk.spec.aec:luminance" },
            { UnitType.UT_HVAC_AreaDividedByHeatingLoad, "autodesk.spec.aec:areaDividedByHeatingLoad" },
            { UnitType.UT_Structural_ReinforcementLengthToAreaDividedByLength, "autodesk.spec.aec:factor" },
            { UnitType.UT_Electrical_Temperature, "autodesk.spec.aec:electricalTemperature" },
            { UnitType.UT_Electrical_CableTraySize, "autodesk.spec.aec:cableTraySize" },
            { UnitType.UT_Electrical_ConduitSize, "autodesk.spec.aec:conduitSize" },
            { UnitType.UT_Structural_ReinforcementVolume, "autodesk.spec.aec:reinforcementVolume" },
            { UnitType.UT_Structural_ReinforcementLength, "autodesk.spec.aec:reinforcementLength" },
            { UnitType.UT_Electrical_DemandFactor, "autodesk.spec.aec:demandFactor" },
            { UnitType.UT_HVAC_DuctInsulationThickness, "autodesk.spec.aec:ductInsulationThickness" },
            { UnitType.UT_HVAC_DuctLiningThickness, "autodesk.spec.aec:ductLiningThickness" },
            { UnitType.UT_Piping_PipeInsulationThickness, "autodesk.spec.aec:pipeInsulationThickness" },
            { UnitType.UT_Structural_SectionPropertyPerUnitLength, "autodesk.spec.aec:thermalResistance" },
            { UnitType.UT_Structural_SectionPropertyMass, "autodesk.spec.aec:thermalMass" },
            { UnitType.UT_Structural_Acceleration, "autodesk.spec.aec:acceleration" },
            { UnitType.UT_Structural_BarDiameter, "autodesk.spec.aec:barDiameter" },
            { UnitType.UT_Structural_CrackWidth, "autodesk.spec.aec:crackWidth" },
            { UnitType.UT_Structural_Displacement, "autodesk.spec.aec:displacement" },
            { UnitType.UT_Structural_Energy, "autodesk.spec.aec:energy" },
            { UnitType.UT_Structural_Frequency, "autodesk.spec.aec:structuralFrequency" },
            { UnitType.UT_Structural_Mass, "autodesk.spec.aec:mass" },
            { UnitType.UT_Structural_MassPerUnitLength, "autodesk.spec.aec:massPerUnitLength" },
            { UnitType.UT_Structural_MomentOfInertia, "autodesk.spec.aec:momentOfInertia" },
            { UnitType.UT_Structural_SurfaceAreaPerUnitLength, "autodesk.spec.aec:surfaceAreaPerUnitLength" },
            { UnitType.UT_Structural_Period, "autodesk.spec.aec:period" },
            { UnitType.UT_Structural_Pulsation, "autodesk.spec.aec:pulsation" },
            { UnitType.UT_Structural_ReinforcementArea, "autodesk.spec.aec:reinforcementArea" },
            { UnitType.UT_Structural_ReinforcementAreaPerUnitLength, "autodesk.spec.aec:reinforcementAreaPerUnitLength" },
            { UnitType.UT_Structural_ReinforcementCover, "autodesk.spec.aec:reinforcementCover" },
            { UnitType.UT_Structural_ReinforcementSpacing, "autodesk.spec.aec:reinforcementSpacing" },
            { UnitType.UT_Structural_Rotation, "autodesk.spec.aec:rotation" },
            { UnitType.UT_Structural_SectionArea, "autodesk.spec.aec:sectionArea" },
            { UnitType.UT_Structural_SectionDimension, "autodesk.spec.aec:sectionDimension" },
            { UnitType.UT_Structural_SectionModulus, "autodesk.spec.aec:sectionModulus" },
            { UnitType.UT_Structural_SectionProperty, "autodesk.spec.aec:sectionProperty" },
            { UnitType.UT_Structural_Speed, "autodesk.spec.aec:structuralVelocity" },
            { UnitType.UT_Structural_WarpingConstant, "autodesk.spec.aec:warpingConstant" },
            { UnitType.UT_Structural_Weight_2, "autodesk.spec.aec:weight" },
            { UnitType.UT_Structural_WeightPerUnitLength, "autodesk.spec.aec:weightPerUnitLength" },
            { UnitType.UT_Structural_ThermalConductivity, "autodesk.spec.aec:thermalConductivity" },
            { UnitType.UT_Structural_SpecificHeat, "autodesk.spec.aec:specificHeat" },
            { UnitType.UT_Structural_SpecificHeatOfVaporization, "autodesk.spec.aec:specificHeatOfVaporization" },
            { UnitType.UT_Structural_Permeability, "autodesk.spec.aec:permeability" },
            { UnitType.UT_Structural_ElectricalResistivity, "autodesk.spec.aec:electricalResistivity" },
            { UnitType.UT_Structural_MassDensity, "autodesk.spec.aec:massDensity" },
            { UnitType.UT_Structural_MassPerUnitArea, "autodesk.spec.aec:massPerUnitArea" },
            { UnitType.UT_Piping_PipeDimension, "autodesk.spec.aec:pipeDimension" },
            { UnitType.UT_Piping_Mass, "autodesk.spec.aec:pipingMass" },
            { UnitType.UT_Piping_MassPerUnitLength, "autodesk.spec.aec:pipeMassPerUnitLength" },
            { UnitType.UT_HVAC_TemperatureDifference, "autodesk.spec.aec:hvacTemperatureDifference" },
            { UnitType.UT_Piping_TemperatureDifference, "autodesk.spec.aec:pipingTemperatureDifference" },
            { UnitType.UT_Electrical_TemperatureDifference, "autodesk.spec.aec:electricalTemperatureDifference" },
            { UnitType.UT_Structural_Time, "autodesk.spec.aec:time" },
            { UnitType.UT_Structural_Velocity, "autodesk.spec.aec:speed" },
            { UnitType.UT_Station, "autodesk.spec.aec:stationing" },
        };

        internal static readonly Dictionary<ParameterType, string> ParameterTypes = new Dictionary<ParameterType, string>
        {
            { ParameterType.Text, "autodesk.spec:spec.string.text" },
            { ParameterType.URL, "autodesk.spec:spec.string.url" },
            { ParameterType.MultilineText, "autodesk.spec:spec.string.multilineText" },
            { ParameterType.Integer, "autodesk.spec:spec.int.integer" },
            { ParameterType.NumberOfPoles, "autodesk.spec:spec.int.numberOfPoles" },
            { ParameterType.Image, "autodesk.spec:spec.reference.image" },
            { ParameterType.LoadClassification, "autodesk.spec:spec.reference.loadClassification" },
            { ParameterType.Material, "autodesk.spec:spec.reference.material" },
            { ParameterType.YesNo, "autodesk.spec:spec.boolean.yesNo" },
            { ParameterType.Family, "autodesk.revit.parameter:elemTypeParam" },
            { ParameterType.WireDiameter, "autodesk.spec.aec:wireDiameter" },
            { ParameterType.HeatGain, "autodesk.spec.aec:heatGain" },
            { ParameterType.HeatingLoadDividedByArea, "autodesk.spec.aec:heatingLoadDividedByArea" },
            { ParameterType.ForceScale, "autodesk.spec.aec:forceScale" },
            { ParameterType.Force, "autodesk.spec.aec:force" },
            { ParameterType.Flow, "autodesk.spec.aec:flow" },
            { ParameterType.Factor, "autodesk.spec.aec:factor" },
            { ParameterType.Energy, "autodesk.spec.aec:energy" },
            { ParameterType.ElectricalTemperatureDifference, "autodesk.spec.aec:electricalTemperatureDifference" },
            { ParameterType.Temperaturee, "autodesk.spec.aec:electricalTemperature" },
            { ParameterType.ElectricalResistivity, "autodesk.spec.aec:electricalResistivity" },
            { ParameterType.ElectricalPowerDensity, "autodesk.spec.aec:electricalPowerDensity" },
            { ParameterType.Power, "autodesk.spec.aec:electricalPower" },
            { ParameterType.ElectricalPotential, "autodesk.spec.aec:electricalPotential" },
            { ParameterType.ElectricalFrequency, "autodesk.spec.aec:electricalFrequency" },
            { ParameterType.HeatTransferCoefficient, "autodesk.spec.aec:heatTransferCoefficient" },
            { ParameterType.Efficacy, "autodesk.spec.aec:efficacy" },
            { ParameterType.HeatingLoad, "autodesk.spec.aec:heatingLoad" },
            { ParameterType.HeatingLoadDividedByVolume, "autodesk.spec.aec:heatingLoadDividedByVolume" },
            { ParameterType.Illuminance, "autodesk.spec.aec:illuminance" },
            { ParameterType.HVACViscosity, "autodesk.spec.aec:hvacViscosity" },
            { ParameterType.Velocity, "autodesk.spec.aec:hvacVelocity" },
            { ParameterType.HVACTemperatureDifference, "autodesk.spec.aec:hvacTemperatureDifference" },
            { ParameterType.HVACTemperature, "autodesk.spec.aec:hvacTemperature" },
            { ParameterType.HVACSlope, "autodesk.spec.aec:hvacSlope" },
            { ParameterType.HVACRoughness, "autodesk.spec.aec:hvacRoughness" },
            { ParameterType.HVACPressure, "autodesk.spec.aec:hvacPressure" },
            { ParameterType.HVACPowerDensity, "autodesk.spec.aec:hvacPowerDensity" },
            { ParameterType.HVACPower, "autodesk.spec.aec:hvacPower" },
            { ParameterType.HVACFriction, "autodesk.spec.aec:hvacFriction" },
            { ParameterType.HVACEnergy, "autodesk.spec.aec:hvacEnergy" },
            { ParameterType.HVACDensity, "autodesk.spec.aec:hvacDensity" },
            { ParameterType.Length, "autodesk.spec.aec:length" },
            { ParameterType.DuctSize, "autodesk.spec.aec:ductSize" },
            { ParameterType.DuctInsulationThickness, "autodesk.spec.aec:ductInsulationThickness" },
            { ParameterType.AreaForce, "autodesk.spec.aec:areaForce" },
            { ParameterType.AreaDividedByHeatingLoad, "autodesk.spec.aec:areaDividedByHeatingLoad" },
            { ParameterType.AreaDividedByCoolingLoad, "autodesk.spec.aec:areaDividedByCoolingLoad" },
            { ParameterType.Area, "autodesk.spec.aec:area" },
            { ParameterType.ApparentPower, "autodesk.spec.aec:apparentPower" },
            { ParameterType.Angle, "autodesk.spec.aec:angle" },
            { ParameterType.AirFlowDividedByVolume, "autodesk.spec.aec:airFlowDividedByVolume" },
            { ParameterType.AirFlowDividedByCoolingLoad, "autodesk.spec.aec:airFlowDividedByCoolingLoad" },
            { ParameterType.AirFlowDensity, "autodesk.spec.aec:airFlowDensity" },
            { ParameterType.AirFlow, "autodesk.spec.aec:airFlow" },
            { ParameterType.Acceleration, "autodesk.spec.aec:acceleration" },
            { ParameterType.Custom, "autodesk.spec.aec:custom" },
            { ParameterType.BarDiameter, "autodesk.spec.aec:barDiameter" },
            { ParameterType.DuctLiningThickness, "autodesk.spec.aec:ductLiningThickness" },
            { ParameterType.CableTraySize, "autodesk.spec.aec:cableTraySize" },
            { ParameterType.ConduitSize, "autodesk.spec.aec:conduitSize" },
            { ParameterType.Displacement, "autodesk.spec.aec:displacement" },
            { ParameterType.DemandFactor, "autodesk.spec.aec:demandFactor" },
            { ParameterType.Current, "autodesk.spec.aec:current" },
            { ParameterType.Currency, "autodesk.spec.aec:currency" },
            { ParameterType.CrossSection, "autodesk.spec.aec:crossSection" },
            { ParameterType.CrackWidth, "autodesk.spec.aec:crackWidth" },
            { ParameterType.CoolingLoadDividedByVolume, "autodesk.spec.aec:coolingLoadDividedByVolume" },
            { ParameterType.CoolingLoadDividedByArea, "autodesk.spec.aec:coolingLoadDividedByArea" },
            { ParameterType.CoolingLoad, "autodesk.spec.aec:coolingLoad" },
            { ParameterType.ColorTemperature, "autodesk.spec.aec:colorTemperature" },
            { ParameterType.LinearForce, "autodesk.spec.aec:linearForce" },
            { ParameterType.ReinforcementCover, "autodesk.spec.aec:reinforcementCover" },
            { ParameterType.SpecificHeat, "autodesk.spec.aec:specificHeat" },
            { ParameterType.Slope, "autodesk.spec.aec:slope" },
            { ParameterType.SectionProperty, "autodesk.spec.aec:sectionProperty" },
            { ParameterType.SectionModulus, "autodesk.spec.aec:sectionModulus" },
            { ParameterType.SectionDimension, "autodesk.spec.aec:sectionDimension" },
            { ParameterType.SectionArea, "autodesk.spec.aec:sectionArea" },
            { ParameterType.Rotation, "autodesk.spec.aec:rotation" },
            { ParameterType.ReinforcementVolume, "autodesk.spec.aec:reinforcementVolume" },
            { ParameterType.ReinforcementSpacing, "autodesk.spec.aec:reinforcementSpacing" },
            { ParameterType.ReinforcementLength, "autodesk.spec.aec:reinforcementLength" },
            { ParameterType.SpecificHeatOfVaporization, "autodesk.spec.aec:specificHeatOfVaporization" },
            { ParameterType.LinearForceScale, "autodesk.spec.aec:linearForceScale" },
            { ParameterType.Speed, "autodesk.spec.aec:speed" },
            { ParameterType.Weight, "autodesk.spec.aec:weight" },
            { ParameterType.Wattage, "autodesk.spec.aec:wattage" },
            { ParameterType.WarpingConstant, "autodesk.spec.aec:warpingConstant" },
            { ParameterType.Volume, "autodesk.spec.aec:volume" },
            { ParameterType.UnitWeight, "autodesk.spec.aec:unitWeight" },
            { ParameterType.Time, "autodesk.spec.aec:time" },
            { ParameterType.ThermalResistance, "autodesk.spec.aec:thermalResistance" },
            { ParameterType.ThermalMass, "autodesk.spec.aec:thermalMass" },
            { ParameterType.ThermalExpansionCoefficient, "autodesk.spec.aec:thermalExpansionCoefficient" },
            { ParameterType.ThermalConductivity, "autodesk.spec.aec:thermalConductivity" },
            { ParameterType.SurfaceAreaPerUnitLength, "autodesk.spec.aec:surfaceAreaPerUnitLength" },
            { ParameterType.StructuralVelocity, "autodesk.spec.aec:structuralVelocity" },
            { ParameterType.StructuralFrequency, "autodesk.spec.aec:structuralFrequency" },
            { ParameterType.Stress, "autodesk.spec.aec:stress" },
            { ParameterType.Stationing, "autodesk.spec.aec:stationing" },
            { ParameterType.WeightPerUnitLength, "autodesk.spec.aec:weightPerUnitLength" },
            { ParameterType.ReinforcementAreaperUnitLength, "autodesk.spec.aec:reinforcementAreaPerUnitLength" },
            { ParameterType.Pulsation, "autodesk.spec.aec:pulsation" },
            { ParameterType.Permeability, "autodesk.spec.aec:permeability" },
            { ParameterType.Period, "autodesk.spec.aec:period" },
            { ParameterType.Number, "autodesk.spec.aec:number" },
            { ParameterType.MomentOfInertia, "autodesk.spec.aec:momentOfInertia" },
            { ParameterType.Moment, "autodesk.spec.aec:moment" },
            { ParameterType.MassPerUnitLength, "autodesk.spec.aec:massPerUnitLength" },
            { ParameterType.MassPerUnitArea, "autodesk.spec.aec:massPerUnitArea" },
            { ParameterType.MassDensity, "autodesk.spec.aec:massDensity" },
            { ParameterType.Mass, "autodesk.spec.aec:mass" },
            { ParameterType.LuminousIntensity, "autodesk.spec.aec:luminousIntensity" },
            { ParameterType.LuminousFlux, "autodesk.spec.aec:luminousFlux" },
            { ParameterType.Luminance, "autodesk.spec.aec:luminance" },
            { ParameterType.LinearMoment, "autodesk.spec.aec:linearMoment" },
            { ParameterType.PipeDimension, "autodesk.spec.aec:pipeDimension" },
            { ParameterType.ReinforcementArea, "autodesk.spec.aec:reinforcementArea" },
            { ParameterType.PipeInsulationThickness, "autodesk.spec.aec:pipeInsulationThickness" },
            { ParameterType.PipeSize, "autodesk.spec.aec:pipeSize" },
            { ParameterType.PipingVolume, "autodesk.spec.aec:pipingVolume" },
            { ParameterType.PipingViscosity, "autodesk.spec.aec:pipingViscosity" },
            { ParameterType.PipingVelocity, "autodesk.spec.aec:pipingVelocity" },
            { ParameterType.PipingTemperatureDifference, "autodesk.spec.aec:pipingTemperatureDifference" },
            { ParameterType.PipingTemperature, "autodesk.spec.aec:pipingTemperature" },
            { ParameterType.PipingSlope, "autodesk.spec.aec:pipingSlope" },
            { ParameterType.PipingRoughness, "autodesk.spec.aec:pipingRoughness" },
            { ParameterType.PipingPressure, "autodesk.spec.aec:pipingPressure" },
            { ParameterType.PipingMass, "autodesk.spec.aec:pipingMass" },
            { ParameterType.PipingFriction, "autodesk.spec.aec:pipingFriction" },
            { ParameterType.PipingDensity, "autodesk.spec.aec:pipingDensity" },
            { ParameterType.PipeMassPerUnitLength, "autodesk.spec.aec:pipeMassPerUnitLength" },
        };

        internal static readonly Dictionary<BuiltInParameterGroup, string> Groups = new Dictionary<BuiltInParameterGroup, string>
        {
            { BuiltInParameterGroup.PG_GENERAL, "autodesk.parameter.group:general" },
            { BuiltInParameterGroup.PG_DATA, "autodesk.parameter.group:data" },
            { BuiltInParameterGroup.PG_TEXT, "autodesk.parameter.group:text" },
            { BuiltInParameterGroup.PG_IDENTITY_DATA, "autodesk.parameter.group:identityData" },
            { BuiltInParameterGroup.PG_CONSTRAINTS, "autodesk.parameter.group:constraints" },
            { BuiltInParameterGroup.PG_GEOMETRY, "autodesk.parameter.group:geometry" },
            { BuiltInParameterGroup.PG_GRAPHICS, "autodesk.parameter.group:graphics" },
            { BuiltInParameterGroup.PG_MATERIALS, "autodesk.parameter.group:materials" },
            { BuiltInParameterGroup.PG_MECHANICAL, "autodesk.parameter.group:mechanical" },
            { BuiltInParameterGroup.PG_MECHANICAL_AIRFLOW, "autodesk.parameter.group:mechanicalAirflow" },
            { BuiltInParameterGroup.PG_MECHANICAL_LOADS, "autodesk.parameter.group:mechanicalLoads" },
            { BuiltInParameterGroup.PG_ELECTRICAL, "autodesk.parameter.group:electrical" },
            { BuiltInParameterGroup.PG_ELECTRICAL_LOADS, "autodesk.parameter.group:electricalLoads" },
            { BuiltInParameterGroup.PG_ELECTRICAL_CIRCUITING, "autodesk.parameter.group:electricalCircuiting" },
            { BuiltInParameterGroup.PG_ELECTRICAL_LIGHTING, "autodesk.parameter.group:electricalLighting" },
            { BuiltInParameterGroup.PG_PLUMBING, "autodesk.parameter.group:plumbing" },
            { BuiltInParameterGroup.PG_STRUCTURAL, "autodesk.parameter.group:structural" },
            { BuiltInParameterGroup.PG_STRUCTURAL_ANALYSIS, "autodesk.parameter.group:structuralAnalysis" },
            { BuiltInParameterGroup.PG_ANALYSIS_RESULTS, "autodesk.parameter.group:analysisResults" },
            { BuiltInParameterGroup.PG_ENERGY_ANALYSIS, "autodesk.parameter.group:energyAnalysis" },
            { BuiltInParameterGroup.PG_FIRE_PROTECTION, "autodesk.parameter.group:fireProtection" },
            { BuiltInParameterGroup.PG_PHASING, "autodesk.parameter.group:phasing" },
            { BuiltInParameterGroup.PG_VISIBILITY, "autodesk.parameter.group:visibility" },
            { BuiltInParameterGroup.PG_CONSTRUCTION, "autodesk.parameter.group:construction" },
            { BuiltInParameterGroup.PG_LENGTH, "autodesk.parameter.group:length" },
            { BuiltInParameterGroup.PG_FLEXIBLE, "autodesk.parameter.group:flexible" },
            { BuiltInParameterGroup.PG_IFC, "autodesk.parameter.group:ifc" },
            { BuiltInParameterGroup.PG_SEGMENTS_FITTINGS, "autodesk.parameter.group:segmentsFittings" },
            { BuiltInParameterGroup.PG_TITLE, "autodesk.parameter.group:title" },
            { BuiltInParameterGroup.PG_GREEN_BUILDING, "autodesk.parameter.group:greenBuilding" },
        };

        internal static readonly Dictionary<BuiltInParameter, string> Parameters = new Dictionary<BuiltInParameter, string>
        {
            { BuiltInParameter.ELEM_TYPE_PARAM, "autodesk.revit.parameter:elemTypeParam" },
            { BuiltInParameter.ELEM_FAMILY_PARAM, "autodesk.revit.parameter:elemFamilyParam" },
            { BuiltInParameter.ELEM_FAMILY_AND_TYPE_PARAM, "autodesk.revit.parameter:elemFamilyAndTypeParam" },
            { BuiltInParameter.SYMBOL_FAMILY_NAME_PARAM, "autodesk.revit.parameter:symbolFamilyNameParam" },
            { BuiltInParameter.SYMBOL_NAME_PARAM, "autodesk.revit.parameter:symbolNameParam" },
            { BuiltInParameter.ALL_MODEL_TYPE_NAME, "autodesk.revit.parameter:allModelTypeName" },
            { BuiltInParameter.ALL_MODEL_FAMILY_NAME, "autodesk.revit.parameter:allModelFamilyName" },
            { BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, "autodesk.revit.parameter:allModelInstanceComments" },
            { BuiltInParameter.ALL_MODEL_MANUFACTURER, "autodesk.revit.parameter:allModelManufacturer" },
            { BuiltInParameter.ALL_MODEL_MODEL, "autodesk.revit.parameter:allModelModel" },
            { BuiltInParameter.ALL_MODEL_DESCRIPTION, "autodesk.revit.parameter:allModelDescription" },
            { BuiltInParameter.ALL_MODEL_MARK, "autodesk.revit.parameter:allModelMark" },
            { BuiltInParameter.ALL_MODEL_TYPE_MARK, "autodesk.revit.parameter:allModelTypeMark" },
            { BuiltInParameter.ALL_MODEL_URL, "autodesk.revit.parameter:allModelUrl" },
            { BuiltInParameter.ALL_MODEL_TYPE_COMMENTS, "autodesk.revit.parameter:allModelTypeComments" },
            { BuiltInParameter.LEVEL_IS_BUILDING_STORY, "autodesk.revit.parameter:levelIsBuildingStory" },
            { BuiltInParameter.LEVEL_ELEV, "autodesk.revit.parameter:levelElev" },
            { BuiltInParameter.LEVEL_PARAM, "autodesk.revit.parameter:levelParam" },
            { BuiltInParameter.TEXT_FONT, "autodesk.revit.parameter:textFont" },
            { BuiltInParameter.TEXT_STYLE_BOLD, "autodesk.revit.parameter:textStyleBold" },
            { BuiltInParameter.TEXT_STYLE_ITALIC, "autodesk.revit.parameter:textStyleItalic" },
            { BuiltInParameter.TEXT_STYLE_UNDERLINE, "autodesk.revit.parameter:textStyleUnderline" },
            { BuiltInParameter.TEXT_SIZE, "autodesk.revit.parameter:textSize" },
            { BuiltInParameter.LINE_COLOR, "autodesk.revit.parameter:lineColor" },
            { BuiltInParameter.SCHEDULE_LEVEL, "autodesk.revit.parameter:scheduleLevel" },
            { BuiltInParameter.SCHEDULE_LEVEL_PARAM, "autodesk.revit.parameter:scheduleLevelParam" },
            { BuiltInParameter.WALL_BASE_CONSTRAINT, "autodesk.revit.parameter:wallBaseConstraint" },
            { BuiltInParameter.INSTANCE_REFERENCE_LEVEL_PARAM, "autodesk.revit.parameter:instanceReferenceLevelParam" },
            { BuiltInParameter.FAMILY_LEVEL_PARAM, "autodesk.revit.parameter:familyLevelParam" },
            { BuiltInParameter.FAMILY_HOST_CONCRETE_LEVEL_PARAM, "autodesk.revit.parameter:familyHostConcreteLevelParam" },
            { BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM, "autodesk.revit.parameter:instanceScheduleOnlyLevelParam" },
            { BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM, "autodesk.revit.parameter:scheduleBaseLevelParam" },
            { BuiltInParameter.RBS_SCHEDULE_TOP_LEVEL_PARAM, "autodesk.revit.parameter:rbsScheduleTopLevelParam" },
            { BuiltInParameter.FABRICATION_LEVEL_PARAM, "autodesk.revit.parameter:fabricationLevelParam" },
            { BuiltInParameter.RBS_START_LEVEL_PARAM, "autodesk.revit.parameter:rbsStartLevelParam" },
            { BuiltInParameter.CONDUIT_SIZE_STANDARD, "autodesk.revit.parameter:conduitSizeStandard" },
            { BuiltInParameter.CONDUIT_SIZE_END_SIZE, "autodesk.revit.parameter:conduitSizeEndSize" },
            { BuiltInParameter.CONDUIT_SIZE_INSERT_SIZE, "autodesk.revit.parameter:conduitSizeInsertSize" },
            { BuiltInParameter.RBS_FLEX_DIAM_INSERT, "autodesk.revit.parameter:rbsFlexDiamInsert" },
            { BuiltInParameter.RBS_FLEX_UNION_INSERT, "autodesk.revit.parameter:rbsFlexUnionInsert" },
            { BuiltInParameter.ROUTING_PREFERENCE_RULE_PART_TYPE, "autodesk.revit.parameter:routingPreferenceRulePartType" },
            { BuiltInParameter.RBS_DUCT_CLASSIFICATION_PARAM, "autodesk.revit.parameter:rbsDuctClassificationParam" },
            { BuiltInParameter.FAMILY_CONTENT_PART_TYPE, "autodesk.revit.parameter:familyContentPartType" },
            { BuiltInParameter.RBS_PIPE_DIAMETER_PARAM, "autodesk.revit.parameter:rbsPipeDiameterParam" },
            { BuiltInParameter.RBS_CURVE_DIAMETER_PARAM, "autodesk.revit.parameter:rbsCurveDiameterParam" },
            { BuiltInParameter.RBS_CURVE_WIDTH_PARAM, "autodesk.revit.parameter:rbsCurveWidthParam" },
            { BuiltInParameter.RBS_CURVE_HEIGHT_PARAM, "autodesk.revit.parameter:rbsCurveHeightParam" },
            { BuiltInParameter.RBS_CONDUIT_DIAMETER_PARAM, "autodesk.revit.parameter:rbsConduitDiameterParam" },
            { BuiltInParameter.RBS_CABLETRAY_WIDTH_PARAM, "autodesk.revit.parameter:rbsCabletrayWidthParam" },
            { BuiltInParameter.RBS_CABLETRAY_HEIGHT_PARAM, "autodesk.revit.parameter:rbsCabletrayHeightParam" },
            { BuiltInParameter.RBS_SYSTEM_CLASSIFICATION_PARAM, "autodesk.revit.parameter:rbsSystemClassificationParam" },
            { BuiltInParameter.RBS_PIPING_SYSTEM_TYPE_PARAM, "autodesk.revit.parameter:rbsPipingSystemTypeParam" },
            { BuiltInParameter.RBS_DUCT_SYSTEM_TYPE_PARAM, "autodesk.revit.parameter:rbsDuctSystemTypeParam" },
            { BuiltInParameter.CURVE_ELEM_LENGTH, "autodesk.revit.parameter:curveElemLength" },
            { BuiltInParameter.INSTANCE_ELEVATION_PARAM, "autodesk.revit.parameter:instanceElevationParam" },
            { BuiltInParameter.INSTANCE_FREE_HOST_OFFSET_PARAM, "autodesk.revit.parameter:instanceFreeHostOffsetParam" },
            { BuiltInParameter.FAMILY_WORK_PLANE_BASED, "autodesk.revit.parameter:familyWorkPlaneBased" },
            { BuiltInParameter.FAMILY_ALWAYS_VERTICAL, "autodesk.revit.parameter:familyAlwaysVertical" },
            { BuiltInParameter.FAMILY_SHARED, "autodesk.revit.parameter:familyShared" },
            { BuiltInParameter.VIEW_NAME, "autodesk.revit.parameter:viewName" },
            { BuiltInParameter.VIEW_PHASE, "autodesk.revit.parameter:viewPhase" },
            { BuiltInParameter.PHASE_CREATED, "autodesk.revit.parameter:phaseCreated" },
            { BuiltInParameter.DOOR_WIDTH, "autodesk.revit.parameter:doorWidth" },
            { BuiltInParameter.DOOR_HEIGHT, "autodesk.revit.parameter:doorHeight" },
            { BuiltInParameter.WINDOW_WIDTH, "autodesk.revit.parameter:windowWidth" },
            { BuiltInParameter.WINDOW_HEIGHT, "autodesk.revit.parameter:windowHeight" },
            { BuiltInParameter.MATERIAL_NAME, "autodesk.revit.parameter:materialName" },
            { BuiltInParameter.UNIFORMAT_CODE, "autodesk.revit.parameter:uniformatCode" },
            { BuiltInParameter.OMNICLASS_CODE, "autodesk.revit.parameter:omniclassCode" },
            { BuiltInParameter.KEYNOTE_PARAM, "autodesk.revit.parameter:keynoteParam" },
        };
    }
}
