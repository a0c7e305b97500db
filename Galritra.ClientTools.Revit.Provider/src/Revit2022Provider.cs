/*
 * Translates the tool's own parameter, group and spec enums to and from host identifiers
 * (ForgeTypeId) and makes the matching host API calls, inheriting everything it does not override
 * from Revit2021Provider. Overrides that take a tool enum pass it through one of three private
 * GetForgeTypeId overloads and hand the result to the host. Overrides that read a definition send
 * the host identifier back through GetParameterTypeForForge or GetParameterGroupForForge. The
 * class declares no fields, so its methods share no state of their own and need no call order. The
 * conversion helpers report a failed conversion as an empty identifier, a null spec, or an INVALID
 * or Invalid enum value rather than throwing.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Galritra.ClientTools.Revit.Models;
using Galritra.Logging;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Galritra.ClientTools.Revit.Provider
{
    /// <summary>
    /// Overrides the base provider with the identifier-based parameter, group and unit calls of
    /// this API release. Enum values are translated through the private maps below.
    /// </summary>
    public class Revit2022Provider:Revit2021Provider,IRevitProvider
    {
        /// <summary>
        /// C# runs the base constructor before this body, so the monitored scope opened here wraps
        /// only the empty block and not the construction work done in Revit2021Provider. The scope
        /// is disposed as soon as the block ends, because the using statement closes it on exit.
        /// </summary>
        public Revit2022Provider(IMonitoredExecutionContext monitoredExecutionContext): base(monitoredExecutionContext)
        {
            // The empty block only exists so the constructor call is monitored.
            using (monitoredExecutionContext.MonitorConstructor<Revit2022Provider>())
            {

            }
        }

        /// <summary>
        /// Returns the unit identifier the document uses to display this definition's values. Null
        /// means no document or definition was given, or the spec has no units, such as text or
        /// yes/no.
        /// </summary>
        public override object GetDisplayUnits(Document document, InternalDefinition definition)
        {
            // Both arguments are checked before any host call, so a null document or definition
            // returns here without reaching GetDataType, IsMeasurableSpec or GetUnits.
            if (document == null || definition == null)
            {
                // This null is the same value returned for a non-measurable spec further down, so
                // a caller cannot tell a missing argument from a text or yes/no parameter by the
                // result alone.
                return null;
            }

            // Format options exist only for measurable specs, so non-measurable types return here
            // before GetFormatOptions is reached.
            if (!UnitUtils.IsMeasurableSpec(definition.GetDataType()))
            {
                return null;
            }

            // The spec is read from the definition a second time and used to pick that spec's
            // format options from the document's unit settings, and the result is the unit
            // identifier held in those options. For example, in a document whose length units are
            // set to millimeters, a length parameter gives the millimeter unit identifier. The
            // ForgeTypeId comes back typed as object, so a caller must cast it before using it as
            // an identifier.
            return document.GetUnits().GetFormatOptions(definition.GetDataType()).GetUnitTypeId();
        }

        /// <summary>
        /// Looks the parameter up by its host identifier when one is known and falls back to the
        /// built-in enum otherwise. Returns null for a null element or when the element lacks the
        /// parameter.
        /// </summary>
        public override Parameter GetParameter(Element element, GalritraBuiltInParameter builtInParameter)
        {
            Parameter parameter = null;
            // A null element returns the null set just above, and no enum translation or host
            // lookup is attempted.
            if (element == null)
            {
                return parameter;
            }

            // The identifier lookup returns an empty identifier rather than null when it fails.
            var forgeTypeId = GetForgeTypeId(builtInParameter);

            if (forgeTypeId != null)
            {
                // The host matches the element's parameters by parameter type identifier. For
                // INVALID, or for a parameter the host could not convert, the identifier passed
                // here is the empty one built by the parameter overload of GetForgeTypeId.
                parameter = element.GetParameter(forgeTypeId);
            }
            else
            {
                // The tool enum is cast to the host enum by its numeric value, so this lookup
                // picks the intended parameter only while each tool member keeps the same number
                // as its host counterpart.
                parameter = element.get_Parameter((BuiltInParameter)builtInParameter);
            }
          
            return parameter;
        }

        /// <summary>
        /// Reads the definition's spec identifier and runs it through the reverse spec map, where
        /// several host specs collapse onto one tool value. So a type read here and passed back to
        /// AddFamilyManagerParameter or CreateExternalDefinitionCreationOptions can produce a
        /// different spec than the one read.
        /// </summary>
        public override GalritraParameterType GetParameterType(Definition definition)
        {
            // A null definition is not checked and fails on the call. Unlisted specs come back as
            // Invalid.
            return GetParameterTypeForForge(definition.GetDataType());
        }


        /// <summary>
        /// Reads the group identifier from the definition and converts it through
        /// GetParameterGroupForForge, which asks the host to convert only built-in groups. A null
        /// definition is not checked before GetGroupTypeId is called.
        /// </summary>
        public override GalritraBuiltInParameterGroup GetParameterGroup(Definition definition)
        {
            // Custom groups come back as INVALID.
            return GetParameterGroupForForge(definition.GetGroupTypeId());
        }

        /// <summary>
        /// True only when the definition's parameter type identifier equals the identifier resolved for
        /// the built-in parameter.
        /// </summary>
        public override bool IsDefinitionOfBuiltInParameter(Definition definition, GalritraBuiltInParameter builtInParameter)
        {
            // The as cast turns any definition that is not an InternalDefinition, such as an
            // ExternalDefinition from a shared parameter file, into null instead of throwing. The
            // right side comes from the same lookup GetParameter uses, so INVALID or an
            // unconvertible parameter is compared as an empty identifier.
            return (definition as InternalDefinition)?.GetParameterTypeId() == GetForgeTypeId(builtInParameter);
        }


        /// <summary>
        /// Adds a shared parameter definition to the family. An unresolvable group becomes an empty
        /// group identifier.
        /// </summary>
        public override FamilyParameter AddFamilyManagerParameter(FamilyManager familyManager, ExternalDefinition externalDefinition, GalritraBuiltInParameterGroup builtInParameterGroup, bool isInstance)
        {
            // isInstance adds an instance parameter when true and a type parameter when false. The
            // group goes through the group overload, so an unconvertible group reaches the host as
            // the empty identifier instead of an exception being raised in this class. Whatever
            // the host does with that empty group is passed straight back to the caller.
            return familyManager.AddParameter(externalDefinition, GetForgeTypeId(builtInParameterGroup), isInstance);
        }


        /// <summary>
        /// Adds a family parameter by name. A type with no mapping passes a null spec to the host.
        /// </summary>
        public override FamilyParameter AddFamilyManagerParameter(FamilyManager familyManager, string name, GalritraBuiltInParameterGroup builtInParameterGroup, GalritraParameterType parameterType, bool isInstance)
        {
            // Both enums are translated before the call: the group to its identifier, empty on
            // failure, and the type through the spec map. Family maps to
            // ParameterTypeId.ElemTypeParam, which is a parameter type identifier rather than a
            // SpecTypeId member, yet it is passed in the same argument as the specs.
            return familyManager.AddParameter(name, GetForgeTypeId(builtInParameterGroup), GetForgeTypeId(parameterType), isInstance);
        }
        
        /// <summary>
        /// Returns the host's result: false when the definition could not be bound, for example
        /// when it is already bound.
        /// </summary>
        public override bool InsertParameterBinding(BindingMap bindingMap, Definition definition, Binding elementBinding, 
            GalritraBuiltInParameterGroup parameterGroup)
        {
            // The group is translated by the same overload used when adding family parameters, so
            // INVALID or an unconvertible group arrives at the host as an empty identifier.
            // Nothing is caught here, so any exception the host raises for bad input reaches the
            // caller unchanged.
            return bindingMap.Insert(definition, elementBinding, GetForgeTypeId(parameterGroup));
        }


        /// <summary>
        /// Creates shared parameter options for the given spec. An unmapped type gives a null spec.
        /// </summary>
        public override ExternalDefinitionCreationOptions CreateExternalDefinitionCreationOptions(string name,
            GalritraParameterType parameterType)
        {
            // The options are built from only the name and the spec given here, and every other
            // option keeps the value the host constructor gives it. Family becomes
            // ParameterTypeId.ElemTypeParam through the same spec map, and an unmapped type
            // becomes a null spec argument.
            return new ExternalDefinitionCreationOptions(name, GetForgeTypeId(parameterType));
        }


        /// <summary>
        /// Uses the same identifier lookup as GetParameter, so an unresolved parameter is looked up
        /// with an empty identifier.
        /// </summary>
        public override FamilyParameter GetFamilyManagerParameter(FamilyManager familyManager, GalritraBuiltInParameter builtInParameter)
        {
            // The family manager searches its own parameters by that identifier. The host's result
            // is returned unchanged, with no check or conversion on the way back.
            return familyManager.GetParameter(GetForgeTypeId(builtInParameter));
        }

        /// <summary>
        /// Adds temperature correction factors to a rating type, optionally clearing the existing
        /// ones first, and returns a log of the temperatures it skipped.
        /// </summary>
        public override string AddCorrectionFactorsToTemperatureRatingType(TemperatureRatingType temperatureRatingType, bool removeExistingValues, Dictionary<double, double> correctionFactors)
        {
            // Holds the message lines for skipped temperatures. AppendLine ends each line with the
            // platform newline, so a caller that splits the result into single messages must split
            // on that separator.
            var notAddedCorrectionFactorLog = new StringBuilder();
            // Holds only temperatures, never factor values. It is filled once, after the optional
            // clearing and before any addition, so it reflects the rating type as it stood at that
            // moment.
            var existingTemperatureCFs = new List<double>();

            // With false, the existing factors stay and only temperatures not already present are
            // added. With true, the input becomes the whole set of factors, since nothing is left
            // for the duplicate check to find.
            if (removeExistingValues)
            {
                // Existing factors are removed before the temperature list below is built, so with
                // removeExistingValues set, every incoming temperature is free to be added.
                foreach (var correctionFactor in temperatureRatingType.CorrectionFactors)
                {
                    temperatureRatingType.RemoveCorrectionFactor(correctionFactor);
                }
            }
            
            // Only temperatures are collected, so a duplicate is decided by exact double equality
            // of the temperature alone; the factor value plays no part.
            foreach (var correctionFactor in temperatureRatingType.CorrectionFactors)
            {
                // Each existing factor's temperature is read with the same host call that the
                // GetTemperature override further down wraps.
                existingTemperatureCFs.Add(correctionFactor.GetTemperature());
            }

            // Each temperature that already exists is skipped and logged rather than replaced. For
            // example, with 30 already present and input {30: 0.9, 40: 0.8}, only 40 is added and
            // one line names 30.
            foreach (var correctionFactor in correctionFactors)
            {
                // Contains compares doubles exactly, so 30.0 and 30.0000001 count as different
                // temperatures and both can end up on the rating type. Each lookup scans the whole
                // list. Temperatures added in this loop are not put into the list; this causes no
                // repeats because dictionary keys are already unique.
                if (!existingTemperatureCFs.Contains(correctionFactor.Key))
                {
                    // The dictionary key is passed as the temperature and the value as the
                    // correction factor, in that order. For example, the entry {40: 0.8} adds a
                    // factor of 0.8 at temperature 40.
                    temperatureRatingType.AddCorrectionFactor(correctionFactor.Key, correctionFactor.Value);
                }
                else
                {
                    // Key.ToString() uses the current culture, so a temperature of 30.5 can appear
                    // as 30,5 in this log under a culture whose decimal separator is a comma.
                    notAddedCorrectionFactorLog.AppendLine($"The following CorrectionFactor wasn't added, because the CorrectionFactor temperature: '{correctionFactor.Key.ToString()}' already exists!");
                }
            }

            // An empty string means every factor was added; otherwise there is one line per
            // skipped temperature.
            return notAddedCorrectionFactorLog.ToString();
        }

        /// <summary>
        /// Builds a string filter rule from the value provider, the evaluator that decides the kind
        /// of string comparison, and the text to compare against. None of the arguments is checked
        /// here; the host constructor receives them as given.
        /// </summary>
        public override FilterStringRule GetFilterStringRule(FilterableValueProvider valueProvider, FilterStringRuleEvaluator evaluator, string ruleString, bool caseSensitive)
        {
            // The caseSensitive argument is not passed on, so the rule's case handling is whatever
            // this constructor gives.
            return new FilterStringRule(valueProvider, evaluator, ruleString);
        }

        /// <summary>
        /// Reads the temperature straight from the host object with no unit or enum conversion, so
        /// the value is in whatever units the host stores it in.
        /// </summary>
        public override double GetTemperature(CorrectionFactor correctionFactor)
        {
            return correctionFactor.GetTemperature();
        }

        /// <summary>
        /// Only built-in group identifiers can be converted back to the enum. Custom or empty
        /// groups yield INVALID instead of throwing.
        /// </summary>
        private GalritraBuiltInParameterGroup GetParameterGroupForForge(ForgeTypeId forgeTypeId)
        {
            // INVALID is the answer unless the host confirms a built-in group, so a custom or
            // empty group identifier never reaches the conversion call below.
            GalritraBuiltInParameterGroup parameterGroup = GalritraBuiltInParameterGroup.INVALID;

            if (ParameterUtils.IsBuiltInGroup(forgeTypeId))
            {
                // The host enum is cast to the tool enum by numeric value, so the result is the
                // intended member only while both enums number their members the same way.
                parameterGroup = (GalritraBuiltInParameterGroup)ParameterUtils.GetBuiltInParameterGroup(forgeTypeId);
            }

            return parameterGroup;
        }

        /// <summary>
        /// Returns an empty identifier, never null, both for INVALID and when the host cannot
        /// resolve the parameter. An unresolved parameter therefore yields a lookup that finds
        /// nothing rather than an exception.
        /// </summary>
        private ForgeTypeId GetForgeTypeId(GalritraBuiltInParameter builtInParameter)
        {
            // The parameterless constructor gives the empty identifier that the INVALID exit and
            // the catch block both return.
            ForgeTypeId forgeTypeId = new ForgeTypeId();

            // INVALID is answered without a host call, so it never reaches the cast and conversion
            // below.
            if (builtInParameter == GalritraBuiltInParameter.INVALID)
            {
                return forgeTypeId;
            }

            try
            {
                // The tool enum is cast by numeric value to the host enum, and the host is asked
                // for that parameter's type identifier.
                forgeTypeId = ParameterUtils.GetParameterTypeId((BuiltInParameter)builtInParameter);
            }
            catch
            {
                // Any exception, of whatever type, is swallowed here and the empty identifier from
                // the start is returned. A caller therefore cannot tell a failed conversion from
                // an INVALID input.
                return forgeTypeId;
            }

            return forgeTypeId;
        }

        /// <summary>
        /// Maps the tool's parameter type to the host spec or parameter type identifier. Any value
        /// without a branch, Invalid included, returns null, and callers pass that null straight to
        /// the host.
        /// </summary>
        private ForgeTypeId GetForgeTypeId(GalritraParameterType paramType)
        {
            // Unlike the other two GetForgeTypeId overloads, this one starts from null instead of
            // an empty identifier, so an unmapped type gives null rather than an empty identifier.
            ForgeTypeId result = null;
            if (paramType == GalritraParameterType.Text)
            {
                // The string types Text, URL and MultilineText map to the nested SpecTypeId.String
                // members, Integer and NumberOfPoles to SpecTypeId.Int, and Image,
                // LoadClassification and Material to SpecTypeId.Reference.
                result = SpecTypeId.String.Text;
            }
            else if (paramType == GalritraParameterType.URL)
            {
                result = SpecTypeId.String.Url;
            }
            else if (paramType == GalritraParameterType.MultilineText)
            {
                result = SpecTypeId.String.MultilineText;
            }
            else if (paramType == GalritraParameterType.Integer)
            {
                result = SpecTypeId.Int.Integer;
            }
            else if (paramType == GalritraParameterType.NumberOfPoles)
            {
                result = SpecTypeId.Int.NumberOfPoles;
            }
            else if (paramType == GalritraParameterType.Image)
            {
                result = SpecTypeId.Reference.Image;
            }
            else if (paramType == GalritraParameterType.LoadClassification)
            {
                result = SpecTypeId.Reference.LoadClassification;
            }
            else if (paramType == GalritraParameterType.Material)
            {
                result = SpecTypeId.Reference.Material;
            }
            else if (paramType == GalritraParameterType.YesNo)
            {
                // YesNo is the only type mapped to SpecTypeId.Boolean.
                result = SpecTypeId.Boolean.YesNo;
            }
            else if (paramType == GalritraParameterType.Family)
            {
                // Family is the one branch that returns a ParameterTypeId rather than a
                // SpecTypeId. The reverse map accepts this identifier and also any identifier
                // starting with the category family prefix, so a Family value read back can stand
                // for an identifier this branch never produces.
                result = ParameterTypeId.ElemTypeParam;
            }
            else if (paramType == GalritraParameterType.WireDiameter)
            {
                result = SpecTypeId.WireDiameter;
            }
            else if (paramType == GalritraParameterType.HeatGain)
            {
                result = SpecTypeId.HeatGain;
            }
            else if (paramType == GalritraParameterType.HeatingLoadDividedByArea)
            {
                // The reverse map gives HeatingLoadDividedByArea both for this spec and for
                // SpecTypeId.HeatCapacityPerArea, and HeatCapacityPerArea has no forward branch
                // here.
                result = SpecTypeId.HeatingLoadDividedByArea;
            }
            else if (paramType == GalritraParameterType.ForceScale)
            {
                result = SpecTypeId.ForceScale;
            }
            else if (paramType == GalritraParameterType.Force)
            {
                result = SpecTypeId.Force;
            }
            else if (paramType == GalritraParameterType.Flow)
            {
                result = SpecTypeId.Flow;
            }
            else if (paramType == GalritraParameterType.Factor)
            {
                result = SpecTypeId.Factor;
            }
            else if (paramType == GalritraParameterType.Energy)
            {
                result = SpecTypeId.Energy;
            }
            else if (paramType == GalritraParameterType.ElectricalTemperatureDifference)
            {
                result = SpecTypeId.ElectricalTemperatureDifference;
            }
            else if (paramType == GalritraParameterType.Temperaturee)
            {
                // Temperaturee maps to the electrical temperature spec. HVACTemperature and
                // PipingTemperature have branches of their own further down.
                result = SpecTypeId.ElectricalTemperature;
            }
            else if (paramType == GalritraParameterType.ElectricalResistivity)
            {
                result = SpecTypeId.ElectricalResistivity;
            }
            else if (paramType == GalritraParameterType.ElectricalPowerDensity)
            {
                result = SpecTypeId.ElectricalPowerDensity;
            }
            else if (paramType == GalritraParameterType.Power)
            {
                // Power maps to electrical power. HVACPower maps to SpecTypeId.HvacPower in its
                // own branch.
                result = SpecTypeId.ElectricalPower;
            }
            else if (paramType == GalritraParameterType.ElectricalPotential)
            {
                result = SpecTypeId.ElectricalPotential;
            }
            else if (paramType == GalritraParameterType.ElectricalFrequency)
            {
                result = SpecTypeId.ElectricalFrequency;
            }
            else if (paramType == GalritraParameterType.HeatTransferCoefficient)
            {
                result = SpecTypeId.HeatTransferCoefficient;
            }
            else if (paramType == GalritraParameterType.Efficacy)
            {
                result = SpecTypeId.Efficacy;
            }
            else if (paramType == GalritraParameterType.HeatingLoad)
            {
                result = SpecTypeId.HeatingLoad;
            }
            else if (paramType == GalritraParameterType.HeatingLoadDividedByVolume)
            {
                result = SpecTypeId.HeatingLoadDividedByVolume;
            }
            else if (paramType == GalritraParameterType.Illuminance)
            {
                result = SpecTypeId.Illuminance;
            }
            else if (paramType == GalritraParameterType.HVACViscosity)
            {
                result = SpecTypeId.HvacViscosity;
            }
            else if (paramType == GalritraParameterType.Velocity)
            {
                // Velocity maps to the HVAC velocity spec. PipingVelocity and StructuralVelocity
                // each have their own branch, and Speed maps to SpecTypeId.Speed.
                result = SpecTypeId.HvacVelocity;
            }
            else if (paramType == GalritraParameterType.HVACTemperatureDifference)
            {
                result = SpecTypeId.HvacTemperatureDifference;
            }
            else if (paramType == GalritraParameterType.HVACTemperature)
            {
                result = SpecTypeId.HvacTemperature;
            }
            else if (paramType == GalritraParameterType.HVACSlope)
            {
                result = SpecTypeId.HvacSlope;
            }
            else if (paramType == GalritraParameterType.HVACRoughness)
            {
                result = SpecTypeId.HvacRoughness;
            }
            else if (paramType == GalritraParameterType.HVACPressure)
            {
                result = SpecTypeId.HvacPressure;
            }
            else if (paramType == GalritraParameterType.HVACPowerDensity)
            {
                result = SpecTypeId.HvacPowerDensity;
            }
            else if (paramType == GalritraParameterType.HVACPower)
            {
                result = SpecTypeId.HvacPower;
            }
            else if (paramType == GalritraParameterType.HVACFriction)
            {
                result = SpecTypeId.HvacFriction;
            }
            else if (paramType == GalritraParameterType.HVACEnergy)
            {
                result = SpecTypeId.HvacEnergy;
            }
            else if (paramType == GalritraParameterType.HVACDensity)
            {
                result = SpecTypeId.HvacDensity;
            }
            else if (paramType == GalritraParameterType.Length)
            {
                result = SpecTypeId.Length;
            }
            else if (paramType == GalritraParameterType.DuctSize)
            {
                result = SpecTypeId.DuctSize;
            }
            else if (paramType == GalritraParameterType.DuctInsulationThickness)
            {
                result = SpecTypeId.DuctInsulationThickness;
            }
            else if (paramType == GalritraParameterType.AreaForce)
            {
                result = SpecTypeId.AreaForce;
            }
            else if (paramType == GalritraParameterType.AreaDividedByHeatingLoad)
            {
                result = SpecTypeId.AreaDividedByHeatingLoad;
            }
            else if (paramType == GalritraParameterType.AreaDividedByCoolingLoad)
            {
                result = SpecTypeId.AreaDividedByCoolingLoad;
            }
            else if (paramType == GalritraParameterType.Area)
            {
                result = SpecTypeId.Area;
            }
            else if (paramType == GalritraParameterType.ApparentPower)
            {
                result = SpecTypeId.ApparentPower;
            }
            else if (paramType == GalritraParameterType.Angle)
            {
                // Angle maps only to SpecTypeId.Angle, and no branch produces
                // SpecTypeId.RotationAngle. A rotation-angle parameter that is read back and then
                // recreated through this map therefore comes out as an Angle spec.
                result = SpecTypeId.Angle;
            }
            else if (paramType == GalritraParameterType.AirFlowDividedByVolume)
            {
                result = SpecTypeId.AirFlowDividedByVolume;
            }
            else if (paramType == GalritraParameterType.AirFlowDividedByCoolingLoad)
            {
                result = SpecTypeId.AirFlowDividedByCoolingLoad;
            }
            else if (paramType == GalritraParameterType.AirFlowDensity)
            {
                result = SpecTypeId.AirFlowDensity;
            }
            else if (paramType == GalritraParameterType.AirFlow)
            {
                result = SpecTypeId.AirFlow;
            }
            else if (paramType == GalritraParameterType.Acceleration)
            {
                result = SpecTypeId.Acceleration;
            }
            else if (paramType == GalritraParameterType.Custom)
            {
                // Custom maps to SpecTypeId.Custom, and the reverse map turns that spec back into
                // Custom.
                result = SpecTypeId.Custom;
            }
            else if (paramType == GalritraParameterType.BarDiameter)
            {
                result = SpecTypeId.BarDiameter;
            }
            else if (paramType == GalritraParameterType.DuctLiningThickness)
            {
                result = SpecTypeId.DuctLiningThickness;
            }
            else if (paramType == GalritraParameterType.CableTraySize)
            {
                result = SpecTypeId.CableTraySize;
            }
            else if (paramType == GalritraParameterType.ConduitSize)
            {
                result = SpecTypeId.ConduitSize;
            }
            else if (paramType == GalritraParameterType.Displacement)
            {
                result = SpecTypeId.Displacement;
            }
            else if (paramType == GalritraParameterType.DemandFactor)
            {
                result = SpecTypeId.DemandFactor;
            }
            else if (paramType == GalritraParameterType.Current)
            {
                result = SpecTypeId.Current;
            }
            else if (paramType == GalritraParameterType.Currency)
            {
                result = SpecTypeId.Currency;
            }
            else if (paramType == GalritraParameterType.CrossSection)
            {
                result = SpecTypeId.CrossSection;
            }
            else if (paramType == GalritraParameterType.CrackWidth)
            {
                result = SpecTypeId.CrackWidth;
            }
            else if (paramType == GalritraParameterType.CoolingLoadDividedByVolume)
            {
                result = SpecTypeId.CoolingLoadDividedByVolume;
            }
            else if (paramType == GalritraParameterType.CoolingLoadDividedByArea)
            {
                result = SpecTypeId.CoolingLoadDividedByArea;
            }
            else if (paramType == GalritraParameterType.CoolingLoad)
            {
                result = SpecTypeId.CoolingLoad;
            }
            else if (paramType == GalritraParameterType.ColorTemperature)
            {
                result = SpecTypeId.ColorTemperature;
            }
            else if (paramType == GalritraParameterType.LinearForce)
            {
                result = SpecTypeId.LinearForce;
            }
            else if (paramType == GalritraParameterType.ReinforcementCover)
            {
                result = SpecTypeId.ReinforcementCover;
            }
            else if (paramType == GalritraParameterType.SpecificHeat)
            {
                result = SpecTypeId.SpecificHeat;
            }
            else if (paramType == GalritraParameterType.Slope)
            {
                result = SpecTypeId.Slope;
            }
            else if (paramType == GalritraParameterType.SectionProperty)
            {
                result = SpecTypeId.SectionProperty;
            }
            else if (paramType == GalritraParameterType.SectionModulus)
            {
                result = SpecTypeId.SectionModulus;
            }
            else if (paramType == GalritraParameterType.SectionDimension)
            {
                result = SpecTypeId.SectionDimension;
            }
            else if (paramType == GalritraParameterType.SectionArea)
            {
                result = SpecTypeId.SectionArea;
            }
            else if (paramType == GalritraParameterType.Rotation)
            {
                // Rotation maps to SpecTypeId.Rotation, which is separate from the Angle branch.
                result = SpecTypeId.Rotation;
            }
            else if (paramType == GalritraParameterType.ReinforcementVolume)
            {
                result = SpecTypeId.ReinforcementVolume;
            }
            else if (paramType == GalritraParameterType.ReinforcementSpacing)
            {
                result = SpecTypeId.ReinforcementSpacing;
            }
            else if (paramType == GalritraParameterType.ReinforcementLength)
            {
                result = SpecTypeId.ReinforcementLength;
            }
            else if (paramType == GalritraParameterType.SpecificHeatOfVaporization)
            {
                result = SpecTypeId.SpecificHeatOfVaporization;
            }
            else if (paramType == GalritraParameterType.LinearForceScale)
            {
                result = SpecTypeId.LinearForceScale;
            }
            else if (paramType == GalritraParameterType.Speed)
            {
                result = SpecTypeId.Speed;
            }
            else if (paramType == GalritraParameterType.Weight)
            {
                result = SpecTypeId.Weight;
            }
            else if (paramType == GalritraParameterType.Wattage)
            {
                result = SpecTypeId.Wattage;
            }
            else if (paramType == GalritraParameterType.WarpingConstant)
            {
                result = SpecTypeId.WarpingConstant;
            }
            else if (paramType == GalritraParameterType.Volume)
            {
                result = SpecTypeId.Volume;
            }
            else if (paramType == GalritraParameterType.UnitWeight)
            {
                result = SpecTypeId.UnitWeight;
            }
            else if (paramType == GalritraParameterType.Time)
            {
                result = SpecTypeId.Time;
            }
            else if (paramType == GalritraParameterType.ThermalResistance)
            {
                result = SpecTypeId.ThermalResistance;
            }
            else if (paramType == GalritraParameterType.ThermalMass)
            {
                result = SpecTypeId.ThermalMass;
            }
            else if (paramType == GalritraParameterType.ThermalExpansionCoefficient)
            {
                result = SpecTypeId.ThermalExpansionCoefficient;
            }
            else if (paramType == GalritraParameterType.ThermalConductivity)
            {
                result = SpecTypeId.ThermalConductivity;
            }
            else if (paramType == GalritraParameterType.SurfaceAreaPerUnitLength)
            {
                result = SpecTypeId.SurfaceAreaPerUnitLength;
            }
            else if (paramType == GalritraParameterType.StructuralVelocity)
            {
                result = SpecTypeId.StructuralVelocity;
            }
            else if (paramType == GalritraParameterType.StructuralFrequency)
            {
                result = SpecTypeId.StructuralFrequency;
            }
            else if (paramType == GalritraParameterType.Stress)
            {
                result = SpecTypeId.Stress;
            }
            else if (paramType == GalritraParameterType.Stationing)
            {
                result = SpecTypeId.Stationing;
            }
            else if (paramType == GalritraParameterType.WeightPerUnitLength)
            {
                result = SpecTypeId.WeightPerUnitLength;
            }
            else if (paramType == GalritraParameterType.ReinforcementAreaperUnitLength)
            {
                // The tool member is spelled ReinforcementAreaperUnitLength, and it maps to the
                // host member ReinforcementAreaPerUnitLength.
                result = SpecTypeId.ReinforcementAreaPerUnitLength;
            }
            else if (paramType == GalritraParameterType.Pulsation)
            {
                result = SpecTypeId.Pulsation;
            }
            else if (paramType == GalritraParameterType.Permeability)
            {
                result = SpecTypeId.Permeability;
            }
            else if (paramType == GalritraParameterType.Period)
            {
                result = SpecTypeId.Period;
            }
            else if (paramType == GalritraParameterType.Number)
            {
                result = SpecTypeId.Number;
            }
            else if (paramType == GalritraParameterType.MomentOfInertia)
            {
                result = SpecTypeId.MomentOfInertia;
            }
            else if (paramType == GalritraParameterType.Moment)
            {
                result = SpecTypeId.Moment;
            }
            else if (paramType == GalritraParameterType.MassPerUnitLength)
            {
                result = SpecTypeId.MassPerUnitLength;
            }
            else if (paramType == GalritraParameterType.MassPerUnitArea)
            {
                result = SpecTypeId.MassPerUnitArea;
            }
            else if (paramType == GalritraParameterType.MassDensity)
            {
                result = SpecTypeId.MassDensity;
            }
            else if (paramType == GalritraParameterType.Mass)
            {
                result = SpecTypeId.Mass;
            }
            else if (paramType == GalritraParameterType.LuminousIntensity)
            {
                result = SpecTypeId.LuminousIntensity;
            }
            else if (paramType == GalritraParameterType.LuminousFlux)
            {
                result = SpecTypeId.LuminousFlux;
            }
            else if (paramType == GalritraParameterType.Luminance)
            {
                result = SpecTypeId.Luminance;
            }
            else if (paramType == GalritraParameterType.LinearMoment)
            {
                // LinearMoment maps to SpecTypeId.LinearMoment, and no branch produces
                // SpecTypeId.LinearMomentScale, although the reverse map turns that spec into
                // LinearMoment too.
                result = SpecTypeId.LinearMoment;
            }
            else if (paramType == GalritraParameterType.PipeDimension)
            {
                result = SpecTypeId.PipeDimension;
            }
            else if (paramType == GalritraParameterType.ReinforcementArea)
            {
                result = SpecTypeId.ReinforcementArea;
            }
            else if (paramType == GalritraParameterType.PipeInsulationThickness)
            {
                result = SpecTypeId.PipeInsulationThickness;
            }
            else if (paramType == GalritraParameterType.PipeSize)
            {
                result = SpecTypeId.PipeSize;
            }
            else if (paramType == GalritraParameterType.PipingVolume)
            {
                result = SpecTypeId.PipingVolume;
            }
            else if (paramType == GalritraParameterType.PipingViscosity)
            {
                result = SpecTypeId.PipingViscosity;
            }
            else if (paramType == GalritraParameterType.PipingVelocity)
            {
                result = SpecTypeId.PipingVelocity;
            }
            else if (paramType == GalritraParameterType.PipingTemperatureDifference)
            {
                result = SpecTypeId.PipingTemperatureDifference;
            }
            else if (paramType == GalritraParameterType.PipingTemperature)
            {
                result = SpecTypeId.PipingTemperature;
            }
            else if (paramType == GalritraParameterType.PipingSlope)
            {
                result = SpecTypeId.PipingSlope;
            }
            else if (paramType == GalritraParameterType.PipingRoughness)
            {
                result = SpecTypeId.PipingRoughness;
            }
            else if (paramType == GalritraParameterType.PipingPressure)
            {
                result = SpecTypeId.PipingPressure;
            }
            else if (paramType == GalritraParameterType.PipingMass)
            {
                result = SpecTypeId.PipingMass;
            }
            else if (paramType == GalritraParameterType.PipingFriction)
            {
                result = SpecTypeId.PipingFriction;
            }
            else if (paramType == GalritraParameterType.PipingDensity)
            {
                result = SpecTypeId.PipingDensity;
            }
            else if (paramType == GalritraParameterType.PipeMassPerUnitLength)
            {
                // This is the last branch; any other value falls through with result still null.
                result = SpecTypeId.PipeMassPerUnitLength;
            }

            // For example, Invalid matches no branch and returns null, and
            // CreateExternalDefinitionCreationOptions then passes that null to the host as the
            // spec.
            return result;
        }

        /// <summary>
        /// There is no INVALID check here. Any group the host cannot convert, INVALID included, is
        /// caught and yields an empty identifier.
        /// </summary>
        private ForgeTypeId GetForgeTypeId(GalritraBuiltInParameterGroup builtInParameterGroup)
        {
            // Starts as the empty identifier, which is returned whenever the host conversion
            // throws.
            ForgeTypeId forgeTypeId = new ForgeTypeId();

            try
            {
                // With no INVALID check, INVALID's number is cast and sent to the host like any
                // other value, and the host's response decides the result.
                forgeTypeId = ParameterUtils.GetParameterGroupTypeId((BuiltInParameterGroup)builtInParameterGroup);
            }
            catch
            {
                // Every exception type is caught, so callers get the empty identifier and no
                // indication of why the conversion failed.
                return forgeTypeId;
            }
            return forgeTypeId;
        }

        /// <summary>
        /// Reverse of the parameter type map. It is not a one-to-one inverse: HeatCapacityPerArea
        /// and HeatingLoadDividedByArea both give HeatingLoadDividedByArea, RotationAngle and Angle
        /// both give Angle, and LinearMomentScale and LinearMoment both give LinearMoment. So
        /// mapping the result forward again can yield a different spec than the one read.
        /// </summary>
        private GalritraParameterType GetParameterTypeForForge(ForgeTypeId forgeTypeId)
        {
            // Invalid is what is returned for any spec not listed and not matched by the family
            // prefix below.
            GalritraParameterType result = GalritraParameterType.Invalid;

            // Branches are tested top to bottom, and the first match wins. Each test compares the
            // input with a host constant using ForgeTypeId's == operator, so an identifier equal
            // to none of them falls to the final else.
            if (forgeTypeId == SpecTypeId.String.Text)
            {
                result = GalritraParameterType.Text;
            }
            else if (forgeTypeId == SpecTypeId.String.Url)
            {
                result = GalritraParameterType.URL;
            }
            else if (forgeTypeId == SpecTypeId.String.MultilineText)
            {
                result = GalritraParameterType.MultilineText;
            }
            else if (forgeTypeId == SpecTypeId.Int.Integer)
            {
                result = GalritraParameterType.Integer;
            }
            else if (forgeTypeId == SpecTypeId.Int.NumberOfPoles)
            {
                result = GalritraParameterType.NumberOfPoles;
            }
            else if (forgeTypeId == SpecTypeId.Reference.Image)
            {
                result = GalritraParameterType.Image;
            }
            else if (forgeTypeId == SpecTypeId.Reference.LoadClassification)
            {
                result = GalritraParameterType.LoadClassification;
            }
            else if (forgeTypeId == SpecTypeId.Reference.Material)
            {
                result = GalritraParameterType.Material;
            }
            else if (forgeTypeId == SpecTypeId.Boolean.YesNo)
            {
                result = GalritraParameterType.YesNo;
            }
            else if (forgeTypeId == ParameterTypeId.ElemTypeParam)
            {
                // ElemTypeParam is matched exactly here. Other family type identifiers are caught
                // by the prefix test in the final else.
                result = GalritraParameterType.Family;
            }
            else if (forgeTypeId == SpecTypeId.WireDiameter)
            {
                result = GalritraParameterType.WireDiameter;
            }
            else if (forgeTypeId == SpecTypeId.HeatGain)
            {
                result = GalritraParameterType.HeatGain;
            }
            else if (forgeTypeId == SpecTypeId.HeatCapacityPerArea)
            {
                result = GalritraParameterType.HeatingLoadDividedByArea;
            }
            else if (forgeTypeId == SpecTypeId.ForceScale)
            {
                result = GalritraParameterType.ForceScale;
            }
            else if (forgeTypeId == SpecTypeId.Force)
            {
                result = GalritraParameterType.Force;
            }
            else if (forgeTypeId == SpecTypeId.Flow)
            {
                result = GalritraParameterType.Flow;
            }
            else if (forgeTypeId == SpecTypeId.Factor)
            {
                result = GalritraParameterType.Factor;
            }
            else if (forgeTypeId == SpecTypeId.Energy)
            {
                result = GalritraParameterType.Energy;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalTemperatureDifference)
            {
                result = GalritraParameterType.ElectricalTemperatureDifference;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalTemperature)
            {
                // The electrical temperature spec comes back as Temperaturee, mirroring the
                // forward branch, while the HVAC and piping temperature specs keep their own tool
                // values.
                result = GalritraParameterType.Temperaturee;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalResistivity)
            {
                result = GalritraParameterType.ElectricalResistivity;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalPowerDensity)
            {
                result = GalritraParameterType.ElectricalPowerDensity;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalPower)
            {
                // ElectricalPower comes back as Power, and HvacPower comes back separately as
                // HVACPower, so the two are not merged.
                result = GalritraParameterType.Power;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalPotential)
            {
                result = GalritraParameterType.ElectricalPotential;
            }
            else if (forgeTypeId == SpecTypeId.ElectricalFrequency)
            {
                result = GalritraParameterType.ElectricalFrequency;
            }
            else if (forgeTypeId == SpecTypeId.HeatTransferCoefficient)
            {
                result = GalritraParameterType.HeatTransferCoefficient;
            }
            else if (forgeTypeId == SpecTypeId.Efficacy)
            {
                result = GalritraParameterType.Efficacy;
            }
            else if (forgeTypeId == SpecTypeId.HeatingLoad)
            {
                result = GalritraParameterType.HeatingLoad;
            }
            else if (forgeTypeId == SpecTypeId.HeatingLoadDividedByVolume)
            {
                result = GalritraParameterType.HeatingLoadDividedByVolume;
            }
            else if (forgeTypeId == SpecTypeId.Illuminance)
            {
                result = GalritraParameterType.Illuminance;
            }
            else if (forgeTypeId == SpecTypeId.HvacViscosity)
            {
                result = GalritraParameterType.HVACViscosity;
            }
            else if (forgeTypeId == SpecTypeId.HvacVelocity)
            {
                // HvacVelocity comes back as the plain Velocity member, matching the forward map.
                result = GalritraParameterType.Velocity;
            }
            else if (forgeTypeId == SpecTypeId.HvacTemperatureDifference)
            {
                result = GalritraParameterType.HVACTemperatureDifference;
            }
            else if (forgeTypeId == SpecTypeId.HvacTemperature)
            {
                result = GalritraParameterType.HVACTemperature;
            }
            else if (forgeTypeId == SpecTypeId.HvacSlope)
            {
                result = GalritraParameterType.HVACSlope;
            }
            else if (forgeTypeId == SpecTypeId.HvacRoughness)
            {
                result = GalritraParameterType.HVACRoughness;
            }
            else if (forgeTypeId == SpecTypeId.HvacPressure)
            {
                result = GalritraParameterType.HVACPressure;
            }
            else if (forgeTypeId == SpecTypeId.HvacPowerDensity)
            {
                result = GalritraParameterType.HVACPowerDensity;
            }
            else if (forgeTypeId == SpecTypeId.HvacPower)
            {
                result = GalritraParameterType.HVACPower;
            }
            else if (forgeTypeId == SpecTypeId.HvacFriction)
            {
                result = GalritraParameterType.HVACFriction;
            }
            else if (forgeTypeId == SpecTypeId.HvacEnergy)
            {
                result = GalritraParameterType.HVACEnergy;
            }
            else if (forgeTypeId == SpecTypeId.HvacDensity)
            {
                result = GalritraParameterType.HVACDensity;
            }
            else if (forgeTypeId == SpecTypeId.HeatingLoadDividedByArea)
            {
                result = GalritraParameterType.HeatingLoadDividedByArea;
            }
            else if (forgeTypeId == SpecTypeId.Length)
            {
                result = GalritraParameterType.Length;
            }
            else if (forgeTypeId == SpecTypeId.DuctSize)
            {
                result = GalritraParameterType.DuctSize;
            }
            else if (forgeTypeId == SpecTypeId.DuctInsulationThickness)
            {
                result = GalritraParameterType.DuctInsulationThickness;
            }
            else if (forgeTypeId == SpecTypeId.AreaForce)
            {
                result = GalritraParameterType.AreaForce;
            }
            else if (forgeTypeId == SpecTypeId.AreaDividedByHeatingLoad)
            {
                result = GalritraParameterType.AreaDividedByHeatingLoad;
            }
            else if (forgeTypeId == SpecTypeId.AreaDividedByCoolingLoad)
            {
                result = GalritraParameterType.AreaDividedByCoolingLoad;
            }
            else if (forgeTypeId == SpecTypeId.Area)
            {
                result = GalritraParameterType.Area;
            }
            else if (forgeTypeId == SpecTypeId.ApparentPower)
            {
                result = GalritraParameterType.ApparentPower;
            }
            else if (forgeTypeId == SpecTypeId.Angle)
            {
                result = GalritraParameterType.Angle;
            }
            else if (forgeTypeId == SpecTypeId.AirFlowDividedByVolume)
            {
                result = GalritraParameterType.AirFlowDividedByVolume;
            }
            else if (forgeTypeId == SpecTypeId.AirFlowDividedByCoolingLoad)
            {
                result = GalritraParameterType.AirFlowDividedByCoolingLoad;
            }
            else if (forgeTypeId == SpecTypeId.AirFlowDensity)
            {
                result = GalritraParameterType.AirFlowDensity;
            }
            else if (forgeTypeId == SpecTypeId.AirFlow)
            {
                result = GalritraParameterType.AirFlow;
            }
            else if (forgeTypeId == SpecTypeId.Acceleration)
            {
                result = GalritraParameterType.Acceleration;
            }
            else if (forgeTypeId == SpecTypeId.Custom)
            {
                result = GalritraParameterType.Custom;
            }
            else if (forgeTypeId == SpecTypeId.BarDiameter)
            {
                result = GalritraParameterType.BarDiameter;
            }
            else if (forgeTypeId == SpecTypeId.DuctLiningThickness)
            {
                result = GalritraParameterType.DuctLiningThickness;
            }
            else if (forgeTypeId == SpecTypeId.CableTraySize)
            {
                result = GalritraParameterType.CableTraySize;
            }
            else if (forgeTypeId == SpecTypeId.ConduitSize)
            {
                result = GalritraParameterType.ConduitSize;
            }
            else if (forgeTypeId == SpecTypeId.Displacement)
            {
                result = GalritraParameterType.Displacement;
            }
            else if (forgeTypeId == SpecTypeId.DemandFactor)
            {
                result = GalritraParameterType.DemandFactor;
            }
            else if (forgeTypeId == SpecTypeId.Current)
            {
                result = GalritraParameterType.Current;
            }
            else if (forgeTypeId == SpecTypeId.Currency)
            {
                result = GalritraParameterType.Currency;
            }
            else if (forgeTypeId == SpecTypeId.CrossSection)
            {
                result = GalritraParameterType.CrossSection;
            }
            else if (forgeTypeId == SpecTypeId.CrackWidth)
            {
                result = GalritraParameterType.CrackWidth;
            }
            else if (forgeTypeId == SpecTypeId.CoolingLoadDividedByVolume)
            {
                result = GalritraParameterType.CoolingLoadDividedByVolume;
            }
            else if (forgeTypeId == SpecTypeId.CoolingLoadDividedByArea)
            {
                result = GalritraParameterType.CoolingLoadDividedByArea;
            }
            else if (forgeTypeId == SpecTypeId.CoolingLoad)
            {
                result = GalritraParameterType.CoolingLoad;
            }
            else if (forgeTypeId == SpecTypeId.ColorTemperature)
            {
                result = GalritraParameterType.ColorTemperature;
            }
            else if (forgeTypeId == SpecTypeId.LinearForce)
            {
                result = GalritraParameterType.LinearForce;
            }
            else if (forgeTypeId == SpecTypeId.ReinforcementCover)
            {
                result = GalritraParameterType.ReinforcementCover;
            }
            else if (forgeTypeId == SpecTypeId.SpecificHeat)
            {
                result = GalritraParameterType.SpecificHeat;
            }
            else if (forgeTypeId == SpecTypeId.Slope)
            {
                result = GalritraParameterType.Slope;
            }
            else if (forgeTypeId == SpecTypeId.SectionProperty)
            {
                result = GalritraParameterType.SectionProperty;
            }
            else if (forgeTypeId == SpecTypeId.SectionModulus)
            {
                result = GalritraParameterType.SectionModulus;
            }
            else if (forgeTypeId == SpecTypeId.SectionDimension)
            {
                result = GalritraParameterType.SectionDimension;
            }
            else if (forgeTypeId == SpecTypeId.SectionArea)
            {
                result = GalritraParameterType.SectionArea;
            }
            else if (forgeTypeId == SpecTypeId.RotationAngle)
            {
                result = GalritraParameterType.Angle;
            }
            else if (forgeTypeId == SpecTypeId.Rotation)
            {
                result = GalritraParameterType.Rotation;
            }
            else if (forgeTypeId == SpecTypeId.ReinforcementVolume)
            {
                result = GalritraParameterType.ReinforcementVolume;
            }
            else if (forgeTypeId == SpecTypeId.ReinforcementSpacing)
            {
                result = GalritraParameterType.ReinforcementSpacing;
            }
            else if (forgeTypeId == SpecTypeId.ReinforcementLength)
            {
                result = GalritraParameterType.ReinforcementLength;
            }
            else if (forgeTypeId == SpecTypeId.SpecificHeatOfVaporization)
            {
                result = GalritraParameterType.SpecificHeatOfVaporization;
            }
            else if (forgeTypeId == SpecTypeId.LinearForceScale)
            {
                result = GalritraParameterType.LinearForceScale;
            }
            else if (forgeTypeId == SpecTypeId.Speed)
            {
                result = GalritraParameterType.Speed;
            }
            else if (forgeTypeId == SpecTypeId.Weight)
            {
                result = GalritraParameterType.Weight;
            }
            else if (forgeTypeId == SpecTypeId.Wattage)
            {
                result = GalritraParameterType.Wattage;
            }
            else if (forgeTypeId == SpecTypeId.WarpingConstant)
            {
                result = GalritraParameterType.WarpingConstant;
            }
            else if (forgeTypeId == SpecTypeId.Volume)
            {
                result = GalritraParameterType.Volume;
            }
            else if (forgeTypeId == SpecTypeId.UnitWeight)
            {
                result = GalritraParameterType.UnitWeight;
            }
            else if (forgeTypeId == SpecTypeId.Time)
            {
                result = GalritraParameterType.Time;
            }
            else if (forgeTypeId == SpecTypeId.ThermalResistance)
            {
                result = GalritraParameterType.ThermalResistance;
            }
            else if (forgeTypeId == SpecTypeId.ThermalMass)
            {
                result = GalritraParameterType.ThermalMass;
            }
            else if (forgeTypeId == SpecTypeId.ThermalExpansionCoefficient)
            {
                result = GalritraParameterType.ThermalExpansionCoefficient;
            }
            else if (forgeTypeId == SpecTypeId.ThermalConductivity)
            {
                result = GalritraParameterType.ThermalConductivity;
            }
            else if (forgeTypeId == SpecTypeId.SurfaceAreaPerUnitLength)
            {
                result = GalritraParameterType.SurfaceAreaPerUnitLength;
            }
            else if (forgeTypeId == SpecTypeId.StructuralVelocity)
            {
                result = GalritraParameterType.StructuralVelocity;
            }
            else if (forgeTypeId == SpecTypeId.StructuralFrequency)
            {
                result = GalritraParameterType.StructuralFrequency;
            }
            else if (forgeTypeId == SpecTypeId.Stress)
            {
                result = GalritraParameterType.Stress;
            }
            else if (forgeTypeId == SpecTypeId.Stationing)
            {
                result = GalritraParameterType.Stationing;
            }
            else if (forgeTypeId == SpecTypeId.WeightPerUnitLength)
            {
                result = GalritraParameterType.WeightPerUnitLength;
            }
            else if (forgeTypeId == SpecTypeId.ReinforcementAreaPerUnitLength)
            {
                result = GalritraParameterType.ReinforcementAreaperUnitLength;
            }
            else if (forgeTypeId == SpecTypeId.Pulsation)
            {
                result = GalritraParameterType.Pulsation;
            }
            else if (forgeTypeId == SpecTypeId.Permeability)
            {
                result = GalritraParameterType.Permeability;
            }
            else if (forgeTypeId == SpecTypeId.Period)
            {
                result = GalritraParameterType.Period;
            }
            else if (forgeTypeId == SpecTypeId.Number)
            {
                result = GalritraParameterType.Number;
            }
            else if (forgeTypeId == SpecTypeId.MomentOfInertia)
            {
                result = GalritraParameterType.MomentOfInertia;
            }
            else if (forgeTypeId == SpecTypeId.Moment)
            {
                result = GalritraParameterType.Moment;
            }
            else if (forgeTypeId == SpecTypeId.MassPerUnitLength)
            {
                result = GalritraParameterType.MassPerUnitLength;
            }
            else if (forgeTypeId == SpecTypeId.MassPerUnitArea)
            {
                result = GalritraParameterType.MassPerUnitArea;
            }
            else if (forgeTypeId == SpecTypeId.MassDensity)
            {
                result = GalritraParameterType.MassDensity;
            }
            else if (forgeTypeId == SpecTypeId.Mass)
            {
                result = GalritraParameterType.Mass;
            }
            else if (forgeTypeId == SpecTypeId.LuminousIntensity)
            {
                result = GalritraParameterType.LuminousIntensity;
            }
            else if (forgeTypeId == SpecTypeId.LuminousFlux)
            {
                result = GalritraParameterType.LuminousFlux;
            }
            else if (forgeTypeId == SpecTypeId.Luminance)
            {
                result = GalritraParameterType.Luminance;
            }
            else if (forgeTypeId == SpecTypeId.LinearMomentScale)
            {
                result = GalritraParameterType.LinearMoment;
            }
            else if (forgeTypeId == SpecTypeId.LinearMoment)
            {
                result = GalritraParameterType.LinearMoment;
            }
            else if (forgeTypeId == SpecTypeId.PipeDimension)
            {
                result = GalritraParameterType.PipeDimension;
            }
            else if (forgeTypeId == SpecTypeId.ReinforcementArea)
            {
                result = GalritraParameterType.ReinforcementArea;
            }
            else if (forgeTypeId == SpecTypeId.PipeInsulationThickness)
            {
                result = GalritraParameterType.PipeInsulationThickness;
            }
            else if (forgeTypeId == SpecTypeId.PipeSize)
            {
                result = GalritraParameterType.PipeSize;
            }
            else if (forgeTypeId == SpecTypeId.PipingVolume)
            {
                result = GalritraParameterType.PipingVolume;
            }
            else if (forgeTypeId == SpecTypeId.PipingViscosity)
            {
                result = GalritraParameterType.PipingViscosity;
            }
            else if (forgeTypeId == SpecTypeId.PipingVelocity)
            {
                result = GalritraParameterType.PipingVelocity;
            }
            else if (forgeTypeId == SpecTypeId.PipingTemperatureDifference)
            {
                result = GalritraParameterType.PipingTemperatureDifference;
            }
            else if (forgeTypeId == SpecTypeId.PipingTemperature)
            {
                result = GalritraParameterType.PipingTemperature;
            }
            else if (forgeTypeId == SpecTypeId.PipingSlope)
            {
                result = GalritraParameterType.PipingSlope;
            }
            else if (forgeTypeId == SpecTypeId.PipingRoughness)
            {
                result = GalritraParameterType.PipingRoughness;
            }
            else if (forgeTypeId == SpecTypeId.PipingPressure)
            {
                result = GalritraParameterType.PipingPressure;
            }
            else if (forgeTypeId == SpecTypeId.PipingMass)
            {
                result = GalritraParameterType.PipingMass;
            }
            else if (forgeTypeId == SpecTypeId.PipingFriction)
            {
                result = GalritraParameterType.PipingFriction;
            }
            else if (forgeTypeId == SpecTypeId.PipingDensity)
            {
                result = GalritraParameterType.PipingDensity;
            }
            else if (forgeTypeId == SpecTypeId.PipeMassPerUnitLength)
            {
                // This is the last spec branch; an identifier that reaches the else below equals
                // none of the listed constants.
                result = GalritraParameterType.PipeMassPerUnitLength;
            }
            else
            {
                // No spec matched. Category-based family type identifiers carry this prefix, so
                // any such identifier is reported as Family; anything else stays Invalid.
                var typeId = forgeTypeId.TypeId;
                // The null or empty check keeps an empty identifier from reaching StartsWith and
                // falls through to Invalid.
                if (!string.IsNullOrEmpty(typeId) && typeId.StartsWith("autodesk.revit.category.family:"))
                {
                    // Only the start of TypeId is tested, so anything after the prefix plays no
                    // part. StartsWith with no comparison argument compares using the current
                    // culture.
                    result = GalritraParameterType.Family;
                }
            }
            // Invalid comes back when nothing matched, and GetParameterType passes it on to its
            // caller unchanged.
            return result;
        }
    }
}
