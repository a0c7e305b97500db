/*
 * Translates between the program's own unit enums and the host's ForgeTypeId unit and spec
 * identifiers, and converts numbers between displayed units and the host's internal units. Members
 * that take an enum resolve it through one of two private switch tables. They then hand the
 * identifier to UnitUtils, Entity, FieldBuilder or the document's unit settings, or compare it
 * with an identifier read from a parameter or definition. A null parameter, or an identifier the
 * host does not treat as a unit, leaves the number unconverted. Object-typed members accept
 * ForgeTypeId values produced by the getters here as well as boxed enums.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.ExtensibleStorage;
using Galritra.ClientTools.Revit.Models;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.Provider
{
    /// <summary>
    /// Host-specific provider for the 2021 API, which identifies units and specs by ForgeTypeId. It
    /// inherits everything from Revit2019Provider and overrides the members that deal with units,
    /// schema field specs, unit conversion and electrical systems. It translates the program's own
    /// GalritraDisplayUnitType and GalritraUnitType values through the two private lookup tables at the
    /// bottom of this class.
    /// </summary>
    public class Revit2021Provider : Revit2019Provider, IRevitProvider
    {
        /// <summary>
        /// Passes the execution context on to Revit2019Provider. C# runs that base constructor
        /// before the monitoring statement below, so the inherited setup is finished by the time
        /// the monitor for this type is opened.
        /// </summary>
        public Revit2021Provider(IMonitoredExecutionContext monitoredExecutionContext) : base(monitoredExecutionContext)
        {
            // The using block is empty, so the object returned by MonitorConstructor is disposed
            // as soon as it is created and the scope it opens wraps no further work. Code added to
            // this constructor belongs inside the braces if it should fall within that monitored
            // scope.
            using (monitoredExecutionContext.MonitorConstructor<Revit2021Provider>()) { }
        }

        /// <summary>
        /// Returns the electrical systems the host reports for mepModel as a new list. When the
        /// host returns null the result is an empty list, so callers can iterate without a null
        /// check. mepModel itself must not be null, because the first call is made on it.
        /// </summary>
        public override IList<ElectricalSystem> GetElectricalSystems(MEPModel mepModel)
        {
            // Starts as an empty list so that the null case below needs no separate branch.
            IList<ElectricalSystem> returnIList = new List<ElectricalSystem>();
            var electricalSystems = mepModel.GetElectricalSystems();
            // A null collection from the host is handled the same way as one with no elements.
            if (electricalSystems != null)
            {
                // ToList copies the items into a fresh List, so callers may add to or remove from
                // the result without touching the collection the host returned.
                returnIList = electricalSystems.ToList();
            }
            return returnIList;
        }

        /// <summary>
        /// Exposes the parameter's unit identifier typed as object, as the base signature requires.
        /// The value is a ForgeTypeId, so passing it back into ConvertToApi(double, object) takes
        /// the ForgeTypeId branch there. parameter must not be null, since the call is made on it
        /// with no guard.
        /// </summary>
        public override object GetDisplayUnitTypeObject(Parameter parameter)
        {
            return parameter.GetUnitTypeId();
        }
        
        /// <summary>
        /// Returns the definition's spec identifier as object, or null when definition is null.
        /// This is what IsEqualUnitType expects as unitObject. A ForgeTypeId there is checked
        /// against the spec table, so a definition whose spec is Length is checked against the
        /// entry for GalritraUnitType.Length.
        /// </summary>
        public override object GetUnitTypeObject(Definition definition)
        {
            return definition?.GetSpecTypeId();
        }
        
        /// <summary>
        /// Writes value into the extensible-storage field fieldName, telling the host that value is
        /// expressed in the given display unit. The display unit is first resolved through the
        /// display table. GalritraDisplayUnitType.Default becomes an identifier built with no
        /// arguments, a member outside the table becomes null, and either is passed to Entity.Set
        /// unchanged. Reading the field back through GetEntityData with the same display unit
        /// returns the number in that unit.
        /// </summary>
        public override void SetEntityData<T>(string fieldName, T value, Entity entity,
            GalritraDisplayUnitType revitDisplayUnitType)
        {
            entity.Set(fieldName, value, GetForgeTypeId(revitDisplayUnitType));
        }
        
        /// <summary>
        /// Reads field fieldName from entity, expressed in the given display unit; this is the
        /// counterpart of SetEntityData. Both methods resolve the unit through the same table. A
        /// value written and read with, say, Millimeters therefore comes back as the same number of
        /// millimeters.
        /// </summary>
        public override T GetEntityData<T>(string fieldName, Entity entity,
            GalritraDisplayUnitType revitDisplayUnitType)
        {
            // Resolves the unit exactly as SetEntityData does, so both ends agree on the
            // identifier for a given display unit.
            return entity.Get<T>(fieldName, GetForgeTypeId(revitDisplayUnitType));
        }
        
        /// <summary>
        /// Declares the spec of a schema field from the program's spec enum. It uses the spec table
        /// rather than the display table, because a field builder takes a spec, not a unit.
        /// </summary>
        public override void SetSchemaUnitType(FieldBuilder fieldBuilder, GalritraUnitType revitUnitType)
        {
            // A null builder makes the call a no-op, and the caller gets no sign that the spec was
            // not set.
            if (fieldBuilder == null)
                return;
            
            // GalritraUnitType.Default resolves to SpecTypeId.Custom in the spec table. A category
            // missing from that table resolves to null and is passed to SetSpec as is.
            fieldBuilder.SetSpec(GetForgeTypeId(revitUnitType));
        }

        /// <summary>
        /// Converts a number from the host's internal units into the display unit to, the inverse
        /// of ConvertToApi for the same display unit. Example: with to set to Millimeters and an
        /// internal length of 1.0, the table yields UnitTypeId.Millimeters and IsUnit is true. The
        /// result is 304.8, because internal length is stored in feet.
        /// </summary>
        public override double ConvertFromApi(GalritraDisplayUnitType to, double value)
        {
            // Resolved through the display table, not the spec table, because
            // ConvertFromInternalUnits takes a unit identifier.
            var forgeTypeId = GetForgeTypeId(to);
            // Only identifiers the host recognizes as units are converted. Identifiers such as the
            // one produced for GalritraDisplayUnitType.Default skip conversion and pass the value
            // through.
            if (UnitUtils.IsUnit(forgeTypeId))
                return UnitUtils.ConvertFromInternalUnits(value, forgeTypeId);
            // Non-unit identifiers return value exactly as passed, so the caller cannot tell from
            // the result whether a conversion took place.
            return value;
        }

        /// <summary>
        /// Converts from internal units into whatever unit the parameter itself carries, so no enum
        /// or table is involved. For a parameter whose unit is Meters, an internal length of 10.0
        /// becomes 3.048. A null parameter returns value untouched.
        /// </summary>
        public override double ConvertFromApi(Parameter toParameter, double value)
        {
            // A lookup that found no parameter still yields a number; it simply comes back
            // unconverted.
            if (toParameter == null)
                return value;
            // The parameter's identifier is tested with IsUnit before use. Parameters whose
            // identifier is not a unit return value unchanged.
            if (UnitUtils.IsUnit(toParameter.GetUnitTypeId()))
                return UnitUtils.ConvertFromInternalUnits(value, toParameter.GetUnitTypeId());
            return value;
        }

        /// <summary>
        /// Applies the same rule as the Parameter overload to a family parameter's own unit. A null
        /// parameter or a non-unit identifier leaves value as is; otherwise the number is converted
        /// out of internal units into that unit.
        /// </summary>
        public override double ConvertFromApi(FamilyParameter toParameter, double value)
        {
            if (toParameter == null)
                return value;
            if (UnitUtils.IsUnit(toParameter.GetUnitTypeId()))
                return UnitUtils.ConvertFromInternalUnits(value, toParameter.GetUnitTypeId());
            return value;
        }

        /// <summary>
        /// Converts a number given in display unit from into the host's internal units, the reverse
        /// of ConvertFromApi. With from set to Centimeters and value 30.48, the result is 1.0, one
        /// foot. With Degrees and 180, the result is pi, about 3.14159, because internal angles are
        /// radians.
        /// </summary>
        public override double ConvertToApi(double value, GalritraDisplayUnitType from)
        {
            // The identifier is resolved before the OneToRatio test, even though that branch does
            // not use it.
            var forgeTypeId = GetForgeTypeId(from);

            // OneToRatio values are returned as given without asking the host, so ratio values are
            // never scaled on the way into internal units. Every other member goes through IsUnit
            // below.
            if (from == GalritraDisplayUnitType.OneToRatio)
                return value;
            
            // Uses the same IsUnit gate as ConvertFromApi. Apart from OneToRatio, a display unit
            // that converts in one direction therefore also converts in the other.
            if (UnitUtils.IsUnit(forgeTypeId))
                return UnitUtils.ConvertToInternalUnits(value, forgeTypeId);
            return value;
        }

        /// <summary>
        /// Dispatches on the runtime type of from. A boxed GalritraDisplayUnitType, a Parameter and a
        /// FamilyParameter go to their typed overloads. A ForgeTypeId is used directly. Any other
        /// object, including null, reaches the final check with a null identifier.
        /// </summary>
        public override double ConvertToApi(double value, object from)
        {
            // Stays null unless from is a ForgeTypeId; the enum and parameter branches return
            // before it is read.
            ForgeTypeId forgeTypeId = null;
            // An enum value arrives boxed when passed as object. The explicit unboxing cast is
            // what routes it to the GalritraDisplayUnitType overload, and with it the OneToRatio
            // rule.
            if (from is GalritraDisplayUnitType)
            {
                return ConvertToApi(value, (GalritraDisplayUnitType)from);
            }
            else if (from is Parameter)
            {
                // The as expression gives the argument the static type Parameter, so overload
                // resolution binds to ConvertToApi(double, Parameter). Passing from uncast would
                // bind back to this object overload and recurse until the stack overflows.
                return ConvertToApi(value, from as Parameter);
            }
            else if (from is FamilyParameter)
            {
                // Uses the same static-type routing as the Parameter branch, here aimed at the
                // FamilyParameter overload.
                return ConvertToApi(value, from as FamilyParameter);
            }
            else if (from is ForgeTypeId)
            {
                // Values from GetDisplayUnitTypeObject and GetDisplayUnits arrive here. A spec
                // identifier, such as one from GetUnitTypeObject, is also accepted, but it is not
                // a unit, so the number comes back unconverted.
                forgeTypeId = from as ForgeTypeId;
            }
            
            // A boxed GalritraUnitType is a different enum type from GalritraDisplayUnitType. The
            // first test rejects it, so it reaches this check with a null identifier.
            if (UnitUtils.IsUnit(forgeTypeId))
                return UnitUtils.ConvertToInternalUnits(value, forgeTypeId);
            return value;
        }

        /// <summary>
        /// Converts a number given in the parameter's own unit into internal units. For a parameter
        /// shown in Millimeters, value 304.8 becomes 1.0. A null parameter returns value as given,
        /// and so does a parameter whose identifier is not a unit.
        /// </summary>
        public override double ConvertToApi(double value, Parameter fromParameter)
        {
            if (fromParameter == null)
                return value;
            if (UnitUtils.IsUnit(fromParameter.GetUnitTypeId()))
                return UnitUtils.ConvertToInternalUnits(value, fromParameter.GetUnitTypeId());
            return value;
        }

        /// <summary>
        /// Family-parameter counterpart of the overload above, with the same null and non-unit
        /// rules. It is also the target of the FamilyParameter branch in the object overload.
        /// </summary>
        public override double ConvertToApi(double value, FamilyParameter fromParameter)
        {
            if (fromParameter == null)
                return value;
            if (UnitUtils.IsUnit(fromParameter.GetUnitTypeId()))
                return UnitUtils.ConvertToInternalUnits(value, fromParameter.GetUnitTypeId());
            return value;
        }

        /// <summary>
        /// Tells whether unitObject denotes the same spec as unitType. unitObject is expected to be
        /// either a ForgeTypeId, as GetUnitTypeObject returns, or a boxed GalritraUnitType. Any
        /// other object, including null and a boxed GalritraDisplayUnitType, yields false.
        /// </summary>
        public override bool IsEqualUnitType(GalritraUnitType unitType, object unitObject)
        {
            // The cast gives both operands the static type ForgeTypeId, so the == defined for that
            // type is used; comparing the uncast object would bind to object reference equality.
            // GalritraUnitType.Default resolves to SpecTypeId.Custom, so an identifier equal to
            // that spec is reported equal to Default.
            if (unitObject is ForgeTypeId)
                return (ForgeTypeId) unitObject == GetForgeTypeId(unitType);
            // Enum-to-enum comparison for callers that already hold the program's own type; no
            // host identifier is involved.
            return unitObject is GalritraUnitType && (GalritraUnitType) unitObject == unitType;
        }

        /// <summary>
        /// Returns the host's type catalog string for a display unit. It returns an empty string
        /// when the table gives null, or an identifier that is not a unit, such as the one built
        /// for Default. Unlike the parameter overloads, it never hands a null or non-unit
        /// identifier to the host.
        /// </summary>
        public override string GetTypeCatalogString(GalritraDisplayUnitType displayUnitType)
        {
            var forgeTypeId = GetForgeTypeId(displayUnitType);
            // The null test comes first, so IsUnit is reached only with an actual identifier.
            // Members missing from the display table stop here.
            if (forgeTypeId != null && UnitUtils.IsUnit(forgeTypeId))
                return UnitUtils.GetTypeCatalogStringForUnit(forgeTypeId);
            return string.Empty;
        }

        /// <summary>
        /// Asks the host directly for the catalog string of the parameter's unit, with no IsUnit or
        /// null gate. A null parameter sends a null identifier on to GetTypeCatalogStringForUnit.
        /// </summary>
        public override string GetTypeCatalogString(Parameter parameter)
        {
            return UnitUtils.GetTypeCatalogStringForUnit(parameter?.GetUnitTypeId());
        }

        /// <summary>
        /// FamilyParameter form of the overload above, with the same direct hand-off of the
        /// identifier, null included.
        /// </summary>
        public override string GetTypeCatalogString(FamilyParameter parameter)
        {
            return UnitUtils.GetTypeCatalogStringForUnit(parameter?.GetUnitTypeId());
        }

        /// <summary>
        /// Works on specs rather than units: the definition's spec identifier, or null when
        /// definition is null, goes to GetTypeCatalogStringForSpec. It reads the same identifier
        /// that GetUnitTypeObject returns.
        /// </summary>
        public override string GetUnitTypeCatalogString(Definition definition)
        {
            return UnitUtils.GetTypeCatalogStringForSpec(definition?.GetSpecTypeId());
        }

        /// <summary>
        /// Reports whether the family parameter's unit equals the unit that any listed display type
        /// resolves to. For the list Meters, Millimeters and a parameter shown in millimeters,
        /// Meters does not match, Millimeters does, and the loop stops with true. An empty list
        /// returns false.
        /// </summary>
        public override bool MatchesADisplayUnitType(FamilyParameter familyParameter,
            IList<GalritraDisplayUnitType> displayUnitTypes)
        {
            var returnBool = false;
            // Read once before the loop, so familyParameter must not be null.
            var forgeTypeId = familyParameter.GetUnitTypeId();
            foreach (var item in displayUnitTypes)
            {
                // Each item is resolved through the display table on its own pass. The resolved
                // identifier's Equals compares it with the parameter's unit, and the first match
                // ends the search.
                if (GetForgeTypeId(item).Equals(forgeTypeId))
                {
                    returnBool = true;
                    break;
                }
            }
            return returnBool;
        }

        /// <summary>
        /// Looks up the display unit the document's unit settings use for the definition's spec,
        /// for example the project's length unit for a length parameter. Returns null when document
        /// or definition is null, or when the definition's identifier is not a spec. The returned
        /// ForgeTypeId can be passed to ConvertToApi(double, object), which takes its ForgeTypeId
        /// branch.
        /// </summary>
        public override object GetDisplayUnits(Document document, InternalDefinition definition)
        {
            object unitType = null;
            // The checks short-circuit from left to right, so GetSpecTypeId is only called on a
            // definition that is present.
            if (document != null &&
                definition != null &&
                UnitUtils.IsSpec(definition.GetSpecTypeId()))
            {
                // Format options come from the document's own units, so the same definition can
                // yield a different unit in another document.
                var formatOptions =
                    document.GetUnits().GetFormatOptions(definition.GetSpecTypeId());
                unitType = formatOptions.GetUnitTypeId();
            }

            // Still null unless all three checks passed; the result is typed object to match the
            // base signature.
            return unitType;
        }
        
        /// <summary>
        /// Display-unit table mapping each GalritraDisplayUnitType member to the host's unit
        /// identifier. It is a stateless lookup shared by the conversion, entity, catalog and
        /// matching members above. Most names line up directly with UnitTypeId; where they differ,
        /// the case shows which host unit is used.
        /// </summary>
        private ForgeTypeId GetForgeTypeId(GalritraDisplayUnitType galritraDisplayUnitType)
        {
            // Null is the result for any member without a case, since the switch has no default
            // branch.
            ForgeTypeId forgeTypeId = null;
            switch (galritraDisplayUnitType)
            {
                // Default gets a ForgeTypeId built with no arguments, a new object on each call
                // rather than one of the static UnitTypeId members. Conversions pass values
                // through for it, and GetTypeCatalogString returns an empty string.
                case GalritraDisplayUnitType.Default:
                    forgeTypeId = new ForgeTypeId();
                    break;
                // Custom maps to the host's own custom unit, not to the Default identifier, so the
                // two program values stay distinct when passed to the host.
                case GalritraDisplayUnitType.Custom:
                    forgeTypeId = UnitTypeId.Custom;
                    break;
                case GalritraDisplayUnitType.Meters:
                    forgeTypeId = UnitTypeId.Meters;
                    break;
                case GalritraDisplayUnitType.Centimeters:
                    forgeTypeId = UnitTypeId.Centimeters;
                    break;
                case GalritraDisplayUnitType.Millimeters:
                    forgeTypeId = UnitTypeId.Millimeters;
                    break;
                case GalritraDisplayUnitType.Feet:
                    forgeTypeId = UnitTypeId.Feet;
                    break;
                case GalritraDisplayUnitType.FeetAndFractionalInches:
                    forgeTypeId = UnitTypeId.FeetFractionalInches;
                    break;
                case GalritraDisplayUnitType.FractionalInches:
                    forgeTypeId = UnitTypeId.FractionalInches;
                    break;
                case GalritraDisplayUnitType.Inches:
                    forgeTypeId = UnitTypeId.Inches;
                    break;
                case GalritraDisplayUnitType.Acres:
                    forgeTypeId = UnitTypeId.Acres;
                    break;
                case GalritraDisplayUnitType.Hectares:
                    forgeTypeId = UnitTypeId.Hectares;
                    break;
                case GalritraDisplayUnitType.MetersCentimeters:
                    forgeTypeId = UnitTypeId.MetersCentimeters;
                    break;
                case GalritraDisplayUnitType.CubicYards:
                    forgeTypeId = UnitTypeId.CubicYards;
                    break;
                case GalritraDisplayUnitType.SquareFeet:
                    forgeTypeId = UnitTypeId.SquareFeet;
                    break;
                case GalritraDisplayUnitType.SquareMeters:
                    forgeTypeId = UnitTypeId.SquareMeters;
                    break;
                case GalritraDisplayUnitType.CubicFeet:
                    forgeTypeId = UnitTypeId.CubicFeet;
                    break;
                case GalritraDisplayUnitType.CubicMeters:
                    forgeTypeId = UnitTypeId.CubicMeters;
                    break;
                case GalritraDisplayUnitType.Degrees:
                    forgeTypeId = UnitTypeId.Degrees;
                    break;
                case GalritraDisplayUnitType.DegreesMinutes:
                    forgeTypeId = UnitTypeId.DegreesMinutes;
                    break;
                case GalritraDisplayUnitType.General:
                    forgeTypeId = UnitTypeId.General;
                    break;
                case GalritraDisplayUnitType.Fixed:
                    forgeTypeId = UnitTypeId.Fixed;
                    break;
                // The program's Percent member maps to the host's Percentage unit. The names
                // differ, and this is the only percentage entry in the table.
                case GalritraDisplayUnitType.Percent:
                    forgeTypeId = UnitTypeId.Percentage;
                    break;
                case GalritraDisplayUnitType.SquareInches:
                    forgeTypeId = UnitTypeId.SquareInches;
                    break;
                case GalritraDisplayUnitType.SquareCentimeters:
                    forgeTypeId = UnitTypeId.SquareCentimeters;
                    break;
                case GalritraDisplayUnitType.SquareMillimeters:
                    forgeTypeId = UnitTypeId.SquareMillimeters;
                    break;
                case GalritraDisplayUnitType.CubicInches:
                    forgeTypeId = UnitTypeId.CubicInches;
                    break;
                case GalritraDisplayUnitType.CubicCentimeters:
                    forgeTypeId = UnitTypeId.CubicCentimeters;
                    break;
                case GalritraDisplayUnitType.CubicMillimeters:
                    forgeTypeId = UnitTypeId.CubicMillimeters;
                    break;
                case GalritraDisplayUnitType.Liters:
                    forgeTypeId = UnitTypeId.Liters;
                    break;
                case GalritraDisplayUnitType.USGallons:
                    forgeTypeId = UnitTypeId.UsGallons;
                    break;
                case GalritraDisplayUnitType.KilogramsPerCubicMeter:
                    forgeTypeId = UnitTypeId.KilogramsPerCubicMeter;
                    break;
                case GalritraDisplayUnitType.PoundsMassPerCubicFoot:
                    forgeTypeId = UnitTypeId.PoundsMassPerCubicFoot;
                    break;
                case GalritraDisplayUnitType.PoundsMassPerCubicInch:
                    forgeTypeId = UnitTypeId.PoundsMassPerCubicInch;
                    break;
                // BTU-based members map to the host's spelled-out BritishThermalUnits names, here
                // and in the later per-second, per-hour and per-area entries.
                case GalritraDisplayUnitType.BTUs:
                    forgeTypeId = UnitTypeId.BritishThermalUnits;
                    break;
                case GalritraDisplayUnitType.Calories:
                    forgeTypeId = UnitTypeId.Calories;
                    break;
                case GalritraDisplayUnitType.Kilocalories:
                    forgeTypeId = UnitTypeId.Kilocalories;
                    break;
                case GalritraDisplayUnitType.Joules:
                    forgeTypeId = UnitTypeId.Joules;
                    break;
                case GalritraDisplayUnitType.KilowattHours:
                    forgeTypeId = UnitTypeId.KilowattHours;
                    break;
                case GalritraDisplayUnitType.Therms:
                    forgeTypeId = UnitTypeId.Therms;
                    break;
                case GalritraDisplayUnitType.InchesOfWater60DegreesFahrenheitPer100:
                    forgeTypeId = UnitTypeId.InchesOfWater60DegreesFahrenheitPer100Feet;
                    break;
                case GalritraDisplayUnitType.PascalsPerMeter:
                    forgeTypeId = UnitTypeId.PascalsPerMeter;
                    break;
                case GalritraDisplayUnitType.Watts:
                    forgeTypeId = UnitTypeId.Watts;
                    break;
                case GalritraDisplayUnitType.Kilowatts:
                    forgeTypeId = UnitTypeId.Kilowatts;
                    break;
                case GalritraDisplayUnitType.BTUsPerSecond:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerSecond;
                    break;
                case GalritraDisplayUnitType.BTUsPerHour:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerHour;
                    break;
                case GalritraDisplayUnitType.CaloriesPerSecond:
                    forgeTypeId = UnitTypeId.CaloriesPerSecond;
                    break;
                case GalritraDisplayUnitType.KilocaloriesPerSecond:
                    forgeTypeId = UnitTypeId.KilocaloriesPerSecond;
                    break;
                case GalritraDisplayUnitType.WattsPerSquareFoot:
                    forgeTypeId = UnitTypeId.WattsPerSquareFoot;
                    break;
                case GalritraDisplayUnitType.WattsPerSquareMeter:
                    forgeTypeId = UnitTypeId.WattsPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.InchesOfWater60DegreesFahrenheit:
                    forgeTypeId = UnitTypeId.InchesOfWater60DegreesFahrenheit;
                    break;
                case GalritraDisplayUnitType.Pascals:
                    forgeTypeId = UnitTypeId.Pascals;
                    break;
                case GalritraDisplayUnitType.Kilopascals:
                    forgeTypeId = UnitTypeId.Kilopascals;
                    break;
                case GalritraDisplayUnitType.Megapascals:
                    forgeTypeId = UnitTypeId.Megapascals;
                    break;
                case GalritraDisplayUnitType.PoundsForcePerSquareInch:
                    forgeTypeId = UnitTypeId.PoundsForcePerSquareInch;
                    break;
                case GalritraDisplayUnitType.InchesOfMercury32DegreesFahrenheit:
                    forgeTypeId = UnitTypeId.InchesOfMercury32DegreesFahrenheit;
                    break;
                case GalritraDisplayUnitType.MillimetersOfMercury:
                    forgeTypeId = UnitTypeId.MillimetersOfMercury;
                    break;
                case GalritraDisplayUnitType.Atmospheres:
                    forgeTypeId = UnitTypeId.Atmospheres;
                    break;
                case GalritraDisplayUnitType.Bars:
                    forgeTypeId = UnitTypeId.Bars;
                    break;
                case GalritraDisplayUnitType.Fahrenheit:
                    forgeTypeId = UnitTypeId.Fahrenheit;
                    break;
                case GalritraDisplayUnitType.Celsius:
                    forgeTypeId = UnitTypeId.Celsius;
                    break;
                case GalritraDisplayUnitType.Kelvin:
                    forgeTypeId = UnitTypeId.Kelvin;
                    break;
                case GalritraDisplayUnitType.Rankine:
                    forgeTypeId = UnitTypeId.Rankine;
                    break;
                case GalritraDisplayUnitType.FeetPerMinute:
                    forgeTypeId = UnitTypeId.FeetPerMinute;
                    break;
                case GalritraDisplayUnitType.MetersPerSecond:
                    forgeTypeId = UnitTypeId.MetersPerSecond;
                    break;
                case GalritraDisplayUnitType.CentimetersPerMinute:
                    forgeTypeId = UnitTypeId.CentimetersPerMinute;
                    break;
                case GalritraDisplayUnitType.CubicFeetPerMinute:
                    forgeTypeId = UnitTypeId.CubicFeetPerMinute;
                    break;
                case GalritraDisplayUnitType.LitersPerSecond:
                    forgeTypeId = UnitTypeId.LitersPerSecond;
                    break;
                case GalritraDisplayUnitType.CubicMetersPerSecond:
                    forgeTypeId = UnitTypeId.CubicMetersPerSecond;
                    break;
                case GalritraDisplayUnitType.CubicMetersPerHour:
                    forgeTypeId = UnitTypeId.CubicMetersPerHour;
                    break;
                case GalritraDisplayUnitType.USGallonsPerMinute:
                    forgeTypeId = UnitTypeId.UsGallonsPerMinute;
                    break;
                case GalritraDisplayUnitType.USGallonsPerHour:
                    forgeTypeId = UnitTypeId.UsGallonsPerHour;
                    break;
                case GalritraDisplayUnitType.Amperes:
                    forgeTypeId = UnitTypeId.Amperes;
                    break;
                case GalritraDisplayUnitType.Kiloamperes:
                    forgeTypeId = UnitTypeId.Kiloamperes;
                    break;
                case GalritraDisplayUnitType.Milliamperes:
                    forgeTypeId = UnitTypeId.Milliamperes;
                    break;
                case GalritraDisplayUnitType.Volts:
                    forgeTypeId = UnitTypeId.Volts;
                    break;
                case GalritraDisplayUnitType.Kilovolts:
                    forgeTypeId = UnitTypeId.Kilovolts;
                    break;
                case GalritraDisplayUnitType.Millivolts:
                    forgeTypeId = UnitTypeId.Millivolts;
                    break;
                case GalritraDisplayUnitType.Hertz:
                    forgeTypeId = UnitTypeId.Hertz;
                    break;
                case GalritraDisplayUnitType.CyclesPerSecond:
                    forgeTypeId = UnitTypeId.CyclesPerSecond;
                    break;
                case GalritraDisplayUnitType.Lux:
                    forgeTypeId = UnitTypeId.Lux;
                    break;
                case GalritraDisplayUnitType.Footcandles:
                    forgeTypeId = UnitTypeId.Footcandles;
                    break;
                case GalritraDisplayUnitType.Footlamberts:
                    forgeTypeId = UnitTypeId.Footlamberts;
                    break;
                case GalritraDisplayUnitType.CandelasPerSquareMeter:
                    forgeTypeId = UnitTypeId.CandelasPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.Candelas:
                    forgeTypeId = UnitTypeId.Candelas;
                    break;
                case GalritraDisplayUnitType.Lumens:
                    forgeTypeId = UnitTypeId.Lumens;
                    break;
                case GalritraDisplayUnitType.VoltAmperes:
                    forgeTypeId = UnitTypeId.VoltAmperes;
                    break;
                case GalritraDisplayUnitType.KilovoltAmperes:
                    forgeTypeId = UnitTypeId.KilovoltAmperes;
                    break;
                case GalritraDisplayUnitType.Horsepower:
                    forgeTypeId = UnitTypeId.Horsepower;
                    break;
                case GalritraDisplayUnitType.Newtons:
                    forgeTypeId = UnitTypeId.Newtons;
                    break;
                case GalritraDisplayUnitType.Dekanewtons:
                    forgeTypeId = UnitTypeId.Dekanewtons;
                    break;
                case GalritraDisplayUnitType.Kilonewtons:
                    forgeTypeId = UnitTypeId.Kilonewtons;
                    break;
                case GalritraDisplayUnitType.Meganewtons:
                    forgeTypeId = UnitTypeId.Meganewtons;
                    break;
                case GalritraDisplayUnitType.Kips:
                    forgeTypeId = UnitTypeId.Kips;
                    break;
                case GalritraDisplayUnitType.KilogramsForce:
                    forgeTypeId = UnitTypeId.KilogramsForce;
                    break;
                case GalritraDisplayUnitType.TonnesForce:
                    forgeTypeId = UnitTypeId.TonnesForce;
                    break;
                case GalritraDisplayUnitType.PoundsForce:
                    forgeTypeId = UnitTypeId.PoundsForce;
                    break;
                case GalritraDisplayUnitType.NewtonsPerMeter:
                    forgeTypeId = UnitTypeId.NewtonsPerMeter;
                    break;
                case GalritraDisplayUnitType.DekanewtonsPerMeter:
                    forgeTypeId = UnitTypeId.DekanewtonsPerMeter;
                    break;
                case GalritraDisplayUnitType.KilonewtonsPerMeter:
                    forgeTypeId = UnitTypeId.KilonewtonsPerMeter;
                    break;
                case GalritraDisplayUnitType.MeganewtonsPerMeter:
                    forgeTypeId = UnitTypeId.MeganewtonsPerMeter;
                    break;
                case GalritraDisplayUnitType.KipsPerFoot:
                    forgeTypeId = UnitTypeId.KipsPerFoot;
                    break;
                case GalritraDisplayUnitType.KilogramsForcePerMeter:
                    forgeTypeId = UnitTypeId.KilogramsForcePerMeter;
                    break;
                case GalritraDisplayUnitType.TonnesForcePerMeter:
                    forgeTypeId = UnitTypeId.TonnesForcePerMeter;
                    break;
                case GalritraDisplayUnitType.PoundsForcePerFoot:
                    forgeTypeId = UnitTypeId.PoundsForcePerFoot;
                    break;
                case GalritraDisplayUnitType.NewtonsPerSquareMeter:
                    forgeTypeId = UnitTypeId.NewtonsPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.DekanewtonsPerSquareMeter:
                    forgeTypeId = UnitTypeId.DekanewtonsPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.KilonewtonsPerSquareMeter:
                    forgeTypeId = UnitTypeId.KilonewtonsPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.MeganewtonsPerSquareMeter:
                    forgeTypeId = UnitTypeId.MeganewtonsPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.KipsPerSquareFoot:
                    forgeTypeId = UnitTypeId.KipsPerSquareFoot;
                    break;
                case GalritraDisplayUnitType.KilogramsForcePerSquareMeter:
                    forgeTypeId = UnitTypeId.KilogramsForcePerSquareMeter;
                    break;
                case GalritraDisplayUnitType.TonnesForcePerSquareMeter:
                    forgeTypeId = UnitTypeId.TonnesForcePerSquareMeter;
                    break;
                case GalritraDisplayUnitType.PoundsForcePerSquareFoot:
                    forgeTypeId = UnitTypeId.PoundsForcePerSquareFoot;
                    break;
                case GalritraDisplayUnitType.NewtonMeters:
                    forgeTypeId = UnitTypeId.NewtonMeters;
                    break;
                case GalritraDisplayUnitType.DekanewtonMeters:
                    forgeTypeId = UnitTypeId.DekanewtonMeters;
                    break;
                case GalritraDisplayUnitType.KilonewtonMeters:
                    forgeTypeId = UnitTypeId.KilonewtonMeters;
                    break;
                case GalritraDisplayUnitType.MeganewtonMeters:
                    forgeTypeId = UnitTypeId.MeganewtonMeters;
                    break;
                case GalritraDisplayUnitType.KipFeet:
                    forgeTypeId = UnitTypeId.KipFeet;
                    break;
                case GalritraDisplayUnitType.KilogramForceMeters:
                    forgeTypeId = UnitTypeId.KilogramForceMeters;
                    break;
                case GalritraDisplayUnitType.TonneForceMeters:
                    forgeTypeId = UnitTypeId.TonneForceMeters;
                    break;
                case GalritraDisplayUnitType.PoundForceFeet:
                    forgeTypeId = UnitTypeId.PoundForceFeet;
                    break;
                case GalritraDisplayUnitType.MetersPerKilonewton:
                    forgeTypeId = UnitTypeId.MetersPerKilonewton;
                    break;
                case GalritraDisplayUnitType.FeetPerKip:
                    forgeTypeId = UnitTypeId.FeetPerKip;
                    break;
                case GalritraDisplayUnitType.SquareMetersPerKilonewton:
                    forgeTypeId = UnitTypeId.SquareMetersPerKilonewton;
                    break;
                case GalritraDisplayUnitType.SquareFeetPerKip:
                    forgeTypeId = UnitTypeId.SquareFeetPerKip;
                    break;
                case GalritraDisplayUnitType.CubicMetersPerKilonewton:
                    forgeTypeId = UnitTypeId.CubicMetersPerKilonewton;
                    break;
                case GalritraDisplayUnitType.CubicFeetPerKip:
                    forgeTypeId = UnitTypeId.CubicFeetPerKip;
                    break;
                case GalritraDisplayUnitType.InverseKilonewtons:
                    forgeTypeId = UnitTypeId.InverseKilonewtons;
                    break;
                case GalritraDisplayUnitType.InverseKips:
                    forgeTypeId = UnitTypeId.InverseKips;
                    break;
                case GalritraDisplayUnitType.FeetOfWater39_2DegreesFahrenheitPer100Feet:
                    forgeTypeId = UnitTypeId.FeetOfWater39_2DegreesFahrenheitPer100Feet;
                    break;
                case GalritraDisplayUnitType.FeetOfWater39_2DegreesFahrenheit:
                    forgeTypeId = UnitTypeId.FeetOfWater39_2DegreesFahrenheit;
                    break;
                case GalritraDisplayUnitType.PascalSeconds:
                    forgeTypeId = UnitTypeId.PascalSeconds;
                    break;
                case GalritraDisplayUnitType.PoundsMassPerFootSecond:
                    forgeTypeId = UnitTypeId.PoundsMassPerFootSecond;
                    break;
                case GalritraDisplayUnitType.Centipoises:
                    forgeTypeId = UnitTypeId.Centipoises;
                    break;
                case GalritraDisplayUnitType.FeetPerSecond:
                    forgeTypeId = UnitTypeId.FeetPerSecond;
                    break;
                case GalritraDisplayUnitType.KipsPerSquareInch:
                    forgeTypeId = UnitTypeId.KipsPerSquareInch;
                    break;
                case GalritraDisplayUnitType.KilonewtonsPerCubicMeter:
                    forgeTypeId = UnitTypeId.KilonewtonsPerCubicMeter;
                    break;
                case GalritraDisplayUnitType.PoundsForcePerCubicFoot:
                    forgeTypeId = UnitTypeId.PoundsForcePerCubicFoot;
                    break;
                case GalritraDisplayUnitType.KipsPerCubicInch:
                    forgeTypeId = UnitTypeId.KipsPerCubicInch;
                    break;
                case GalritraDisplayUnitType.InverseDegreesFahrenheit:
                    forgeTypeId = UnitTypeId.InverseDegreesFahrenheit;
                    break;
                case GalritraDisplayUnitType.InverseDegreesCelsius:
                    forgeTypeId = UnitTypeId.InverseDegreesCelsius;
                    break;
                case GalritraDisplayUnitType.NewtonMetersPerMeter:
                    forgeTypeId = UnitTypeId.NewtonMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.DekanewtonMetersPerMeter:
                    forgeTypeId = UnitTypeId.DekanewtonMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.KilonewtonMetersPerMeter:
                    forgeTypeId = UnitTypeId.KilonewtonMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.MeganewtonMetersPerMeter:
                    forgeTypeId = UnitTypeId.MeganewtonMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.KipFeetPerFoot:
                    forgeTypeId = UnitTypeId.KipFeetPerFoot;
                    break;
                case GalritraDisplayUnitType.KilogramForceMetersPerMeter:
                    forgeTypeId = UnitTypeId.KilogramForceMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.TonneForceMetersPerMeter:
                    forgeTypeId = UnitTypeId.TonneForceMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.PoundForceFeetPerFoot:
                    forgeTypeId = UnitTypeId.PoundForceFeetPerFoot;
                    break;
                case GalritraDisplayUnitType.PoundsMassPerFootHour:
                    forgeTypeId = UnitTypeId.PoundsMassPerFootHour;
                    break;
                case GalritraDisplayUnitType.KipsPerInch:
                    forgeTypeId = UnitTypeId.KipsPerInch;
                    break;
                case GalritraDisplayUnitType.KipsPerCubicFoot:
                    forgeTypeId = UnitTypeId.KipsPerCubicFoot;
                    break;
                case GalritraDisplayUnitType.KipFeetPerDegree:
                    forgeTypeId = UnitTypeId.KipFeetPerDegree;
                    break;
                case GalritraDisplayUnitType.KilonewtonMetersPerDegree:
                    forgeTypeId = UnitTypeId.KilonewtonMetersPerDegree;
                    break;
                case GalritraDisplayUnitType.KipFeetPerDegreePerFoot:
                    forgeTypeId = UnitTypeId.KipFeetPerDegreePerFoot;
                    break;
                case GalritraDisplayUnitType.KilonewtonMetersPerDegreePerMeter:
                    forgeTypeId = UnitTypeId.KilonewtonMetersPerDegreePerMeter;
                    break;
                case GalritraDisplayUnitType.WattsPerSquareMeterKelvin:
                    forgeTypeId = UnitTypeId.WattsPerSquareMeterKelvin;
                    break;
                case GalritraDisplayUnitType.BTUsPerHourSquareFootDegreeFahrenheit:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerHourSquareFootDegreeFahrenheit;
                    break;
                case GalritraDisplayUnitType.CubicFeetPerMinutePerSquareFoot:
                    forgeTypeId = UnitTypeId.CubicFeetPerMinuteSquareFoot;
                    break;
                case GalritraDisplayUnitType.LitersPerSecondPerSquareMeter:
                    forgeTypeId = UnitTypeId.LitersPerSecondSquareMeter;
                    break;
                case GalritraDisplayUnitType.RatioTo10:
                    forgeTypeId = UnitTypeId.RatioTo10;
                    break;
                case GalritraDisplayUnitType.RatioTo12:
                    forgeTypeId = UnitTypeId.RatioTo12;
                    break;
                // Degrees_Slope is a slope unit and resolves to SlopeDegrees, separate from the
                // plain angle unit that Degrees resolves to. The Rise entries below likewise map
                // RiseTo names to RiseDividedBy units.
                case GalritraDisplayUnitType.Degrees_Slope:
                    forgeTypeId = UnitTypeId.SlopeDegrees;
                    break;
                case GalritraDisplayUnitType.RiseTo12Inches:
                    forgeTypeId = UnitTypeId.RiseDividedBy12Inches;
                    break;
                case GalritraDisplayUnitType.RiseTo1Foot:
                    forgeTypeId = UnitTypeId.RiseDividedBy1Foot;
                    break;
                case GalritraDisplayUnitType.RiseTo1000Millimeters:
                    forgeTypeId = UnitTypeId.RiseDividedBy1000Millimeters;
                    break;
                case GalritraDisplayUnitType.WattsPerCubicFoot:
                    forgeTypeId = UnitTypeId.WattsPerCubicFoot;
                    break;
                case GalritraDisplayUnitType.WattsPerCubicMeter:
                    forgeTypeId = UnitTypeId.WattsPerCubicMeter;
                    break;
                case GalritraDisplayUnitType.BTUsPerHourSquareFoot:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerHourSquareFoot;
                    break;
                case GalritraDisplayUnitType.BTUsPerHourCubicFoot:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerHourCubicFoot;
                    break;
                case GalritraDisplayUnitType.TonsOfRefrigeration:
                    forgeTypeId = UnitTypeId.TonsOfRefrigeration;
                    break;
                case GalritraDisplayUnitType.CubicFeetPerMinuteCubicFoot:
                    forgeTypeId = UnitTypeId.CubicFeetPerMinuteCubicFoot;
                    break;
                case GalritraDisplayUnitType.LitersPerSecondCubicMeter:
                    forgeTypeId = UnitTypeId.LitersPerSecondCubicMeter;
                    break;
                case GalritraDisplayUnitType.CubicFeetPerMinutePerTonsOfRefrigeration:
                    forgeTypeId = UnitTypeId.CubicFeetPerMinuteTonOfRefrigeration;
                    break;
                case GalritraDisplayUnitType.LitersPerSecondPerKilowatt:
                    forgeTypeId = UnitTypeId.LitersPerSecondKilowatt;
                    break;
                case GalritraDisplayUnitType.SquareFeetPerTonsOfRefrigeration:
                    forgeTypeId = UnitTypeId.SquareFeetPerTonOfRefrigeration;
                    break;
                case GalritraDisplayUnitType.SquareMetersPerKilowatt:
                    forgeTypeId = UnitTypeId.SquareMetersPerKilowatt;
                    break;
                case GalritraDisplayUnitType.Currency:
                    forgeTypeId = UnitTypeId.Currency;
                    break;
                case GalritraDisplayUnitType.LumensPerWatt:
                    forgeTypeId = UnitTypeId.LumensPerWatt;
                    break;
                case GalritraDisplayUnitType.SquareFeetPer1000BTUPerHour:
                    forgeTypeId = UnitTypeId.SquareFeetPer1000BritishThermalUnitsPerHour;
                    break;
                case GalritraDisplayUnitType.KilonewtonsPerSquareCentimeter:
                    forgeTypeId = UnitTypeId.KilonewtonsPerSquareCentimeter;
                    break;
                case GalritraDisplayUnitType.NewtonsPerSquareMillimeter:
                    forgeTypeId = UnitTypeId.NewtonsPerSquareMillimeter;
                    break;
                case GalritraDisplayUnitType.KilonewtonsPerSquareMillimeter:
                    forgeTypeId = UnitTypeId.KilonewtonsPerSquareMillimeter;
                    break;
                case GalritraDisplayUnitType.RiseTo120Inches:
                    forgeTypeId = UnitTypeId.RiseDividedBy120Inches;
                    break;
                // OneToRatio has an entry here, but ConvertToApi returns before using it. Other
                // members that take a display unit, such as ConvertFromApi and
                // GetTypeCatalogString, do use it.
                case GalritraDisplayUnitType.OneToRatio:
                    forgeTypeId = UnitTypeId.OneToRatio;
                    break;
                case GalritraDisplayUnitType.RiseTo10Feet:
                    forgeTypeId = UnitTypeId.RiseDividedBy10Feet;
                    break;
                case GalritraDisplayUnitType.HSquareFootDegreesFahrenheitPerBTU:
                    forgeTypeId = UnitTypeId.HourSquareFootDegreesFahrenheitPerBritishThermalUnit;
                    break;
                case GalritraDisplayUnitType.SquareMeterKelvinsPerWatt:
                    forgeTypeId = UnitTypeId.SquareMeterKelvinsPerWatt;
                    break;
                case GalritraDisplayUnitType.BTUPerDegreeFahrenheit:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerDegreeFahrenheit;
                    break;
                case GalritraDisplayUnitType.JoulesPerKelvin:
                    forgeTypeId = UnitTypeId.JoulesPerKelvin;
                    break;
                case GalritraDisplayUnitType.KilojoulesPerKelvin:
                    forgeTypeId = UnitTypeId.KilojoulesPerKelvin;
                    break;
                case GalritraDisplayUnitType.Kilograms:
                    forgeTypeId = UnitTypeId.Kilograms;
                    break;
                case GalritraDisplayUnitType.Tonnes:
                    forgeTypeId = UnitTypeId.Tonnes;
                    break;
                case GalritraDisplayUnitType.PoundsMass:
                    forgeTypeId = UnitTypeId.PoundsMass;
                    break;
                case GalritraDisplayUnitType.MetersPerSecondSquared:
                    forgeTypeId = UnitTypeId.MetersPerSecondSquared;
                    break;
                case GalritraDisplayUnitType.KilometersPerSecondSquared:
                    forgeTypeId = UnitTypeId.KilometersPerSecondSquared;
                    break;
                case GalritraDisplayUnitType.InchesPerSecondSquared:
                    forgeTypeId = UnitTypeId.InchesPerSecondSquared;
                    break;
                case GalritraDisplayUnitType.FeetPerSecondSquared:
                    forgeTypeId = UnitTypeId.FeetPerSecondSquared;
                    break;
                case GalritraDisplayUnitType.MilesPerSecondSquared:
                    forgeTypeId = UnitTypeId.MilesPerSecondSquared;
                    break;
                case GalritraDisplayUnitType.FeetToTheFourthPower:
                    forgeTypeId = UnitTypeId.FeetToTheFourthPower;
                    break;
                case GalritraDisplayUnitType.InchesToTheFourthPower:
                    forgeTypeId = UnitTypeId.InchesToTheFourthPower;
                    break;
                case GalritraDisplayUnitType.MillimetersToTheFourthPower:
                    forgeTypeId = UnitTypeId.MillimetersToTheFourthPower;
                    break;
                case GalritraDisplayUnitType.CentimetersToTheFourthPower:
                    forgeTypeId = UnitTypeId.CentimetersToTheFourthPower;
                    break;
                case GalritraDisplayUnitType.MetersToTheFourthPower:
                    forgeTypeId = UnitTypeId.MetersToTheFourthPower;
                    break;
                case GalritraDisplayUnitType.FeetToTheSixthPower:
                    forgeTypeId = UnitTypeId.FeetToTheSixthPower;
                    break;
                case GalritraDisplayUnitType.InchesToTheSixthPower:
                    forgeTypeId = UnitTypeId.InchesToTheSixthPower;
                    break;
                case GalritraDisplayUnitType.MillimetersToTheSixthPower:
                    forgeTypeId = UnitTypeId.MillimetersToTheSixthPower;
                    break;
                case GalritraDisplayUnitType.CentimetersToTheSixthPower:
                    forgeTypeId = UnitTypeId.CentimetersToTheSixthPower;
                    break;
                case GalritraDisplayUnitType.MetersToTheSixthPower:
                    forgeTypeId = UnitTypeId.MetersToTheSixthPower;
                    break;
                case GalritraDisplayUnitType.SquareFeetPerFoot:
                    forgeTypeId = UnitTypeId.SquareFeetPerFoot;
                    break;
                case GalritraDisplayUnitType.SquareInchesPerFoot:
                    forgeTypeId = UnitTypeId.SquareInchesPerFoot;
                    break;
                case GalritraDisplayUnitType.SquareMillimetersPerMeter:
                    forgeTypeId = UnitTypeId.SquareMillimetersPerMeter;
                    break;
                case GalritraDisplayUnitType.SquareCentimetersPerMeter:
                    forgeTypeId = UnitTypeId.SquareCentimetersPerMeter;
                    break;
                case GalritraDisplayUnitType.SquareMetersPerMeter:
                    forgeTypeId = UnitTypeId.SquareMetersPerMeter;
                    break;
                case GalritraDisplayUnitType.KilogramsPerMeter:
                    forgeTypeId = UnitTypeId.KilogramsPerMeter;
                    break;
                case GalritraDisplayUnitType.PoundsMassPerFoot:
                    forgeTypeId = UnitTypeId.PoundsMassPerFoot;
                    break;
                case GalritraDisplayUnitType.Radians:
                    forgeTypeId = UnitTypeId.Radians;
                    break;
                case GalritraDisplayUnitType.Gradians:
                    forgeTypeId = UnitTypeId.Gradians;
                    break;
                case GalritraDisplayUnitType.RadiansPerSecond:
                    forgeTypeId = UnitTypeId.RadiansPerSecond;
                    break;
                case GalritraDisplayUnitType.Milliseconds:
                    forgeTypeId = UnitTypeId.Milliseconds;
                    break;
                case GalritraDisplayUnitType.Seconds:
                    forgeTypeId = UnitTypeId.Seconds;
                    break;
                case GalritraDisplayUnitType.Minutes:
                    forgeTypeId = UnitTypeId.Minutes;
                    break;
                case GalritraDisplayUnitType.Hours:
                    forgeTypeId = UnitTypeId.Hours;
                    break;
                case GalritraDisplayUnitType.KilometersPerHour:
                    forgeTypeId = UnitTypeId.KilometersPerHour;
                    break;
                case GalritraDisplayUnitType.MilesPerHour:
                    forgeTypeId = UnitTypeId.MilesPerHour;
                    break;
                case GalritraDisplayUnitType.Kilojoules:
                    forgeTypeId = UnitTypeId.Kilojoules;
                    break;
                case GalritraDisplayUnitType.KilogramsPerSquareMeter:
                    forgeTypeId = UnitTypeId.KilogramsPerSquareMeter;
                    break;
                case GalritraDisplayUnitType.PoundsMassPerSquareFoot:
                    forgeTypeId = UnitTypeId.PoundsMassPerSquareFoot;
                    break;
                case GalritraDisplayUnitType.WattsPerMeter_Kelvin:
                    forgeTypeId = UnitTypeId.WattsPerMeterKelvin;
                    break;
                case GalritraDisplayUnitType.JoulesPerGramDegreeCelsius:
                    forgeTypeId = UnitTypeId.JoulesPerGramDegreeCelsius;
                    break;
                case GalritraDisplayUnitType.JoulesPerGram:
                    forgeTypeId = UnitTypeId.JoulesPerGram;
                    break;
                case GalritraDisplayUnitType.NanogramsPerPascalSecondSquareMeter:
                    forgeTypeId = UnitTypeId.NanogramsPerPascalSecondSquareMeter;
                    break;
                case GalritraDisplayUnitType.OhmMeters:
                    forgeTypeId = UnitTypeId.OhmMeters;
                    break;
                case GalritraDisplayUnitType.BTUPerHrSquareFootFahrenheitPerIn:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerHourFootDegreeFahrenheit;
                    break;
                case GalritraDisplayUnitType.BTUPerPoundFahrenheit:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerPoundDegreeFahrenheit;
                    break;
                case GalritraDisplayUnitType.BTUPerPound:
                    forgeTypeId = UnitTypeId.BritishThermalUnitsPerPound;
                    break;
                case GalritraDisplayUnitType.GrainsPerHourSquareFootInchMercury:
                    forgeTypeId = UnitTypeId.GrainsPerHourSquareFootInchMercury;
                    break;
                case GalritraDisplayUnitType.PerMille:
                    forgeTypeId = UnitTypeId.PerMille;
                    break;
                case GalritraDisplayUnitType.Decimeters:
                    forgeTypeId = UnitTypeId.Decimeters;
                    break;
                case GalritraDisplayUnitType.JoulesPerKilogramDegreeCelsius:
                    forgeTypeId = UnitTypeId.JoulesPerKilogramDegreeCelsius;
                    break;
                case GalritraDisplayUnitType.MicrometersPerMeterDegreeCelsius:
                    forgeTypeId = UnitTypeId.MicrometersPerMeterDegreeCelsius;
                    break;
                case GalritraDisplayUnitType.MicroinchesPerInchDegreeFahrenheit:
                    forgeTypeId = UnitTypeId.MicroinchesPerInchDegreeFahrenheit;
                    break;
                case GalritraDisplayUnitType.USTonnesMass:
                    forgeTypeId = UnitTypeId.UsTonnesMass;
                    break;
                case GalritraDisplayUnitType.USTonnesForce:
                    forgeTypeId = UnitTypeId.UsTonnesForce;
                    break;
                case GalritraDisplayUnitType.LitersPerMinute:
                    forgeTypeId = UnitTypeId.LitersPerMinute;
                    break;
                // The Interval members resolve to the host's interval units, kept apart from the
                // absolute Fahrenheit, Celsius, Kelvin and Rankine units above. With internal
                // temperature in kelvin, ConvertToApi turns 10 Celsius into 283.15, while 10
                // CelsiusInterval becomes 10. Picking the wrong kind shifts the value by the
                // scale's offset.
                case GalritraDisplayUnitType.FahrenheitInterval:
                    forgeTypeId = UnitTypeId.FahrenheitInterval;
                    break;
                case GalritraDisplayUnitType.CelsiusInterval:
                    forgeTypeId = UnitTypeId.CelsiusInterval;
                    break;
                case GalritraDisplayUnitType.KelvinInterval:
                    forgeTypeId = UnitTypeId.KelvinInterval;
                    break;
                case GalritraDisplayUnitType.RankineInterval:
                    forgeTypeId = UnitTypeId.RankineInterval;
                    break;
            }
            // Apart from the Default identifier, the lookup builds nothing. Every other result is
            // a static UnitTypeId member or null.
            return forgeTypeId;
        }
        
        /// <summary>
        /// Spec table mapping each GalritraUnitType member to the host's spec identifier, used by
        /// SetSchemaUnitType and IsEqualUnitType. It shares its name with the display table and is
        /// chosen by overload resolution on the argument's enum type. Passing the other enum
        /// therefore selects the other table at compile time.
        /// </summary>
        private ForgeTypeId GetForgeTypeId(GalritraUnitType revitUnitType)
        {
            // Null for members without a case; in IsEqualUnitType that null becomes the right
            // operand of the comparison.
            ForgeTypeId forgeTypeId = null;
            switch (revitUnitType)
            {
                // Unlike the display table, where Default gets an identifier built with no
                // arguments, here Default takes a static spec member.
                case GalritraUnitType.Default:
                    forgeTypeId = SpecTypeId.Custom;
                    break;
                case GalritraUnitType.Length:
                    forgeTypeId = SpecTypeId.Length;
                    break;
                case GalritraUnitType.Area:
                    forgeTypeId = SpecTypeId.Area;
                    break;
                case GalritraUnitType.Volume:
                    forgeTypeId = SpecTypeId.Volume;
                    break;
                case GalritraUnitType.Angle:
                    forgeTypeId = SpecTypeId.Angle;
                    break;
                case GalritraUnitType.Number:
                    forgeTypeId = SpecTypeId.Number;
                    break;
                case GalritraUnitType.SheetLength:
                    forgeTypeId = SpecTypeId.SheetLength;
                    break;
                case GalritraUnitType.SiteAngle:
                    forgeTypeId = SpecTypeId.SiteAngle;
                    break;
                case GalritraUnitType.HVAC_Density:
                    forgeTypeId = SpecTypeId.HvacDensity;
                    break;
                case GalritraUnitType.HVAC_Energy:
                    forgeTypeId = SpecTypeId.HvacEnergy;
                    break;
                case GalritraUnitType.HVAC_Friction:
                    forgeTypeId = SpecTypeId.HvacFriction;
                    break;
                case GalritraUnitType.HVAC_Power:
                    forgeTypeId = SpecTypeId.HvacPower;
                    break;
                case GalritraUnitType.HVAC_PowerDensity:
                    forgeTypeId = SpecTypeId.HvacPowerDensity;
                    break;
                case GalritraUnitType.HVAC_Pressure:
                    forgeTypeId = SpecTypeId.HvacPressure;
                    break;
                case GalritraUnitType.HVAC_Temperature:
                    forgeTypeId = SpecTypeId.HvacTemperature;
                    break;
                case GalritraUnitType.HVAC_Velocity:
                    forgeTypeId = SpecTypeId.HvacVelocity;
                    break;
                // Several spec names differ from the program's: Airflow becomes AirFlow, and later
                // Electrical_Current becomes Current, Piping_Flow becomes Flow and Station becomes
                // Stationing.
                case GalritraUnitType.Airflow:
                    forgeTypeId = SpecTypeId.AirFlow;
                    break;
                case GalritraUnitType.DuctSize:
                    forgeTypeId = SpecTypeId.DuctSize;
                    break;
                case GalritraUnitType.CrossSection:
                    forgeTypeId = SpecTypeId.CrossSection;
                    break;
                case GalritraUnitType.HeatGain:
                    forgeTypeId = SpecTypeId.HeatGain;
                    break;
                case GalritraUnitType.Currency:
                    forgeTypeId = SpecTypeId.Currency;
                    break;
                case GalritraUnitType.Electrical_Current:
                    forgeTypeId = SpecTypeId.Current;
                    break;
                case GalritraUnitType.Electrical_Potential:
                    forgeTypeId = SpecTypeId.ElectricalPotential;
                    break;
                case GalritraUnitType.Electrical_Frequency:
                    forgeTypeId = SpecTypeId.ElectricalFrequency;
                    break;
                case GalritraUnitType.Electrical_Illuminance:
                    forgeTypeId = SpecTypeId.Illuminance;
                    break;
                case GalritraUnitType.Electrical_LuminousFlux:
                    forgeTypeId = SpecTypeId.LuminousFlux;
                    break;
                case GalritraUnitType.Electrical_Power:
                    forgeTypeId = SpecTypeId.ElectricalPower;
                    break;
                case GalritraUnitType.HVAC_Roughness:
                    forgeTypeId = SpecTypeId.HvacRoughness;
                    break;
                case GalritraUnitType.Structural_Force:
                    forgeTypeId = SpecTypeId.Force;
                    break;
                case GalritraUnitType.Structural_LinearForce:
                    forgeTypeId = SpecTypeId.LinearForce;
                    break;
                case GalritraUnitType.Structural_AreaForce:
                    forgeTypeId = SpecTypeId.AreaForce;
                    break;
                case GalritraUnitType.Structural_Moment:
                    forgeTypeId = SpecTypeId.Moment;
                    break;
                case GalritraUnitType.Structural_ForceScale:
                    forgeTypeId = SpecTypeId.ForceScale;
                    break;
                case GalritraUnitType.Structural_LinearForceScale:
                    forgeTypeId = SpecTypeId.LinearForceScale;
                    break;
                case GalritraUnitType.Structural_AreaForceScale:
                    forgeTypeId = SpecTypeId.AreaForceScale;
                    break;
                case GalritraUnitType.Structural_MomentScale:
                    forgeTypeId = SpecTypeId.MomentScale;
                    break;
                case GalritraUnitType.ApparentPower:
                    forgeTypeId = SpecTypeId.ApparentPower;
                    break;
                case GalritraUnitType.PowerDensity:
                    forgeTypeId = SpecTypeId.ElectricalPowerDensity;
                    break;
                case GalritraUnitType.PipingDensity:
                    forgeTypeId = SpecTypeId.PipingDensity;
                    break;
                case GalritraUnitType.Piping_Flow:
                    forgeTypeId = SpecTypeId.Flow;
                    break;
                case GalritraUnitType.PipingFriction:
                    forgeTypeId = SpecTypeId.PipingFriction;
                    break;
                case GalritraUnitType.PipingPressure:
                    forgeTypeId = SpecTypeId.PipingPressure;
                    break;
                case GalritraUnitType.PipingTemperature:
                    forgeTypeId = SpecTypeId.PipingTemperature;
                    break;
                case GalritraUnitType.PipingVelocity:
                    forgeTypeId = SpecTypeId.PipingVelocity;
                    break;
                case GalritraUnitType.PipingViscosity:
                    forgeTypeId = SpecTypeId.PipingViscosity;
                    break;
                case GalritraUnitType.PipeSize:
                    forgeTypeId = SpecTypeId.PipeSize;
                    break;
                case GalritraUnitType.PipingRoughness:
                    forgeTypeId = SpecTypeId.PipingRoughness;
                    break;
                case GalritraUnitType.Structural_Stress:
                    forgeTypeId = SpecTypeId.Stress;
                    break;
                case GalritraUnitType.Structural_Section_Property_2D:
                    forgeTypeId = SpecTypeId.UnitWeight;
                    break;
                case GalritraUnitType.Structural_ThermalExpansionCoeff:
                    forgeTypeId = SpecTypeId.ThermalExpansionCoefficient;
                    break;
                case GalritraUnitType.Structural_LinearMoment:
                    forgeTypeId = SpecTypeId.LinearMoment;
                    break;
                case GalritraUnitType.Structural_LinearMomentScale:
                    forgeTypeId = SpecTypeId.LinearMomentScale;
                    break;
                case GalritraUnitType.Structural_PointSpringCoefficient:
                    forgeTypeId = SpecTypeId.PointSpringCoefficient;
                    break;
                case GalritraUnitType.Structural_RotationalPointSpringCoefficient:
                    forgeTypeId = SpecTypeId.RotationalPointSpringCoefficient;
                    break;
                case GalritraUnitType.Structural_LineSprintCoefficient:
                    forgeTypeId = SpecTypeId.LineSpringCoefficient;
                    break;
                case GalritraUnitType.Structural_RotationalLineSpringCoefficient:
                    forgeTypeId = SpecTypeId.RotationalLineSpringCoefficient;
                    break;
                // Structural_AreaForcetScale resolves to the same spec as
                // Structural_AreaForceScale. IsEqualUnitType therefore returns true for either
                // member against an AreaForceScale identifier, and a schema field built from
                // either gets the same spec.
                case GalritraUnitType.Structural_AreaForcetScale:
                    forgeTypeId = SpecTypeId.AreaForceScale;
                    break;
                case GalritraUnitType.Piping_Module:
                    forgeTypeId = SpecTypeId.PipingVolume;
                    break;
                case GalritraUnitType.HVAC_Viscosity:
                    forgeTypeId = SpecTypeId.HvacViscosity;
                    break;
                case GalritraUnitType.HVAC_HeatTransferCoeff:
                    forgeTypeId = SpecTypeId.HeatTransferCoefficient;
                    break;
                case GalritraUnitType.HVAC_AirflowDensity:
                    forgeTypeId = SpecTypeId.AirFlowDensity;
                    break;
                case GalritraUnitType.HVAC_SlopeArea:
                    forgeTypeId = SpecTypeId.Slope;
                    break;
                case GalritraUnitType.HVAC_CoolingLoad:
                    forgeTypeId = SpecTypeId.CoolingLoad;
                    break;
                case GalritraUnitType.HVAC_CoolingLoadDividedByArea:
                    forgeTypeId = SpecTypeId.CoolingLoadDividedByArea;
                    break;
                case GalritraUnitType.HVAC_CoolingLoadDividedByVolume:
                    forgeTypeId = SpecTypeId.CoolingLoadDividedByVolume;
                    break;
                case GalritraUnitType.HVAC_HeatingLoad:
                    forgeTypeId = SpecTypeId.HeatingLoad;
                    break;
                case GalritraUnitType.HVAC_HeatingLoadDividedByArea:
                    forgeTypeId = SpecTypeId.HeatingLoadDividedByArea;
                    break;
                case GalritraUnitType.HVAC_HeatingLoadDividedByVolume:
                    forgeTypeId = SpecTypeId.HeatingLoadDividedByVolume;
                    break;
                case GalritraUnitType.HVAC_AirflowDividedByVolume:
                    forgeTypeId = SpecTypeId.AirFlowDividedByVolume;
                    break;
                case GalritraUnitType.HVAC_AirflowDividedByCoolingLoad:
                    forgeTypeId = SpecTypeId.AirFlowDividedByCoolingLoad;
                    break;
                case GalritraUnitType.HVAC_AreaDividedByCoolingLoad:
                    forgeTypeId = SpecTypeId.AreaDividedByCoolingLoad;
                    break;
                case GalritraUnitType.Electrical_WireSize:
                    forgeTypeId = SpecTypeId.WireDiameter;
                    break;
                case GalritraUnitType.HVAC_Slope:
                    forgeTypeId = SpecTypeId.HvacSlope;
                    break;
                case GalritraUnitType.Piping_Slope:
                    forgeTypeId = SpecTypeId.PipingSlope;
                    break;
                case GalritraUnitType.Electrical_Illuminance_Luminance_Efficacy:
                    forgeTypeId = SpecTypeId.Efficacy;
                    break;
                case GalritraUnitType.Electrical_Illuminance_Luminance_Wattage:
                    forgeTypeId = SpecTypeId.Wattage;
                    break;
                case GalritraUnitType.Electrical_Illuminance_Luminance_ColorTemperature:
                    forgeTypeId = SpecTypeId.ColorTemperature;
                    break;
                case GalritraUnitType.Structural_Weight:
                    forgeTypeId = SpecTypeId.DecimalSheetLength;
                    break;
                case GalritraUnitType.Electrical_Illuminance_Luminance_LuminousIntensity:
                    forgeTypeId = SpecTypeId.LuminousIntensity;
                    break;
                case GalritraUnitType.Electrical_Illuminance_Luminance:
                    forgeTypeId = SpecTypeId.Luminance;
                    break;
                case GalritraUnitType.HVAC_AreaDividedByHeatingLoad:
                    forgeTypeId = SpecTypeId.AreaDividedByHeatingLoad;
                    break;
                case GalritraUnitType.Structural_ReinforcementLengthToAreaDividedByLength:
                    forgeTypeId = SpecTypeId.Factor;
                    break;
                case GalritraUnitType.Electrical_Temperature:
                    forgeTypeId = SpecTypeId.ElectricalTemperature;
                    break;
                case GalritraUnitType.Electrical_CableTraySize:
                    forgeTypeId = SpecTypeId.CableTraySize;
                    break;
                case GalritraUnitType.Electrical_ConduitSize:
                    forgeTypeId = SpecTypeId.ConduitSize;
                    break;
                case GalritraUnitType.Structural_ReinforcementVolume:
                    forgeTypeId = SpecTypeId.ReinforcementVolume;
                    break;
                case GalritraUnitType.Structural_ReinforcementLength:
                    forgeTypeId = SpecTypeId.ReinforcementLength;
                    break;
                case GalritraUnitType.Electrical_DemandFactor:
                    forgeTypeId = SpecTypeId.DemandFactor;
                    break;
                case GalritraUnitType.HVAC_DuctInsulationThickness:
                    forgeTypeId = SpecTypeId.DuctInsulationThickness;
                    break;
                case GalritraUnitType.HVAC_DuctLiningThickness:
                    forgeTypeId = SpecTypeId.DuctLiningThickness;
                    break;
                case GalritraUnitType.Piping_PipeInsulationThickness:
                    forgeTypeId = SpecTypeId.PipeInsulationThickness;
                    break;
                case GalritraUnitType.Structural_SectionPropertyPerUnitLength:
                    forgeTypeId = SpecTypeId.ThermalResistance;
                    break;
                case GalritraUnitType.Structural_SectionPropertyMass:
                    forgeTypeId = SpecTypeId.ThermalMass;
                    break;
                case GalritraUnitType.Structural_Acceleration:
                    forgeTypeId = SpecTypeId.Acceleration;
                    break;
                case GalritraUnitType.Structural_BarDiameter:
                    forgeTypeId = SpecTypeId.BarDiameter;
                    break;
                case GalritraUnitType.Structural_CrackWidth:
                    forgeTypeId = SpecTypeId.CrackWidth;
                    break;
                case GalritraUnitType.Structural_Displacement:
                    forgeTypeId = SpecTypeId.Displacement;
                    break;
                case GalritraUnitType.Structural_Energy:
                    forgeTypeId = SpecTypeId.Energy;
                    break;
                case GalritraUnitType.Structural_Frequency:
                    forgeTypeId = SpecTypeId.StructuralFrequency;
                    break;
                case GalritraUnitType.Structural_Mass:
                    forgeTypeId = SpecTypeId.Mass;
                    break;
                case GalritraUnitType.Structural_MassPerUnitLength:
                    forgeTypeId = SpecTypeId.MassPerUnitLength;
                    break;
                case GalritraUnitType.Structural_MomentOfInertia:
                    forgeTypeId = SpecTypeId.MomentOfInertia;
                    break;
                case GalritraUnitType.Structural_SurfaceAreaPerUnitLength:
                    forgeTypeId = SpecTypeId.SurfaceAreaPerUnitLength;
                    break;
                case GalritraUnitType.Structural_Period:
                    forgeTypeId = SpecTypeId.Period;
                    break;
                case GalritraUnitType.Structural_Pulsation:
                    forgeTypeId = SpecTypeId.Pulsation;
                    break;
                case GalritraUnitType.Structural_ReinforcementArea:
                    forgeTypeId = SpecTypeId.ReinforcementArea;
                    break;
                case GalritraUnitType.Structural_ReinforcementAreaPerUnitLength:
                    forgeTypeId = SpecTypeId.ReinforcementAreaPerUnitLength;
                    break;
                case GalritraUnitType.Structural_ReinforcementCover:
                    forgeTypeId = SpecTypeId.ReinforcementCover;
                    break;
                case GalritraUnitType.Structural_ReinforcementSpacing:
                    forgeTypeId = SpecTypeId.ReinforcementSpacing;
                    break;
                case GalritraUnitType.Structural_Rotation:
                    forgeTypeId = SpecTypeId.Rotation;
                    break;
                case GalritraUnitType.Structural_SectionArea:
                    forgeTypeId = SpecTypeId.SectionArea;
                    break;
                case GalritraUnitType.Structural_SectionDimension:
                    forgeTypeId = SpecTypeId.SectionDimension;
                    break;
                case GalritraUnitType.Structural_SectionModulus:
                    forgeTypeId = SpecTypeId.SectionModulus;
                    break;
                case GalritraUnitType.Structural_SectionProperty:
                    forgeTypeId = SpecTypeId.SectionProperty;
                    break;
                case GalritraUnitType.Structural_Speed:
                    forgeTypeId = SpecTypeId.StructuralVelocity;
                    break;
                case GalritraUnitType.Structural_WarpingConstant:
                    forgeTypeId = SpecTypeId.WarpingConstant;
                    break;
                case GalritraUnitType.Structural_Weight_2:
                    forgeTypeId = SpecTypeId.Weight;
                    break;
                case GalritraUnitType.Structural_WeightPerUnitLength:
                    forgeTypeId = SpecTypeId.WeightPerUnitLength;
                    break;
                case GalritraUnitType.Structural_ThermalConductivity:
                    forgeTypeId = SpecTypeId.ThermalConductivity;
                    break;
                case GalritraUnitType.Structural_SpecificHeat:
                    forgeTypeId = SpecTypeId.SpecificHeat;
                    break;
                case GalritraUnitType.Structural_SpecificHeatOfVaporization:
                    forgeTypeId = SpecTypeId.SpecificHeatOfVaporization;
                    break;
                case GalritraUnitType.Structural_Permeability:
                    forgeTypeId = SpecTypeId.Permeability;
                    break;
                case GalritraUnitType.Structural_ElectricalResistivity:
                    forgeTypeId = SpecTypeId.ElectricalResistivity;
                    break;
                case GalritraUnitType.Structural_MassDensity:
                    forgeTypeId = SpecTypeId.MassDensity;
                    break;
                case GalritraUnitType.Structural_MassPerUnitArea:
                    forgeTypeId = SpecTypeId.MassPerUnitArea;
                    break;
                case GalritraUnitType.Piping_PipeDimension:
                    forgeTypeId = SpecTypeId.PipeDimension;
                    break;
                case GalritraUnitType.Piping_Mass:
                    forgeTypeId = SpecTypeId.PipingMass;
                    break;
                case GalritraUnitType.Piping_MassPerUnitLength:
                    forgeTypeId = SpecTypeId.PipeMassPerUnitLength;
                    break;
                // The three TemperatureDifference members map to discipline-specific difference
                // specs, separate from the HVAC, piping and electrical temperature specs above.
                case GalritraUnitType.HVAC_TemperatureDifference:
                    forgeTypeId = SpecTypeId.HvacTemperatureDifference;
                    break;
                case GalritraUnitType.Piping_TemperatureDifference:
                    forgeTypeId = SpecTypeId.PipingTemperatureDifference;
                    break;
                case GalritraUnitType.Electrical_TemperatureDifference:
                    forgeTypeId = SpecTypeId.ElectricalTemperatureDifference;
                    break;
                case GalritraUnitType.Structural_Time:
                    forgeTypeId = SpecTypeId.Time;
                    break;
                case GalritraUnitType.Structural_Velocity:
                    forgeTypeId = SpecTypeId.Speed;
                    break;
                case GalritraUnitType.Station:
                    forgeTypeId = SpecTypeId.Stationing;
                    break;
            }
            // As with the display table, the result is either a static SpecTypeId member or null,
            // and nothing is cached between calls.
            return forgeTypeId;
        }
    }
}
