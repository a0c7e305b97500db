/*
 * Runs one set of checks against every provider generation: unit conversion, family parameter
 * types, groups and catalog strings, built-in parameter lookup, and entity data. Provider builds a
 * new ApplicationContext for each case, adds logging and the provider of the chosen generation,
 * and takes IRevitProvider from it. FamilyWithType gives a new family document one type. Later
 * familyManager.Set and CurrentType calls then have a type to work on. Every change to a document
 * happens inside a started and committed Transaction.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.ExtensibleStorage;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.Provider;
using Galritra.Logging;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galritra.Revit.Tests
{
    /// <summary>
    /// The unit and parameter conversions of each provider generation, taken from the container as the
    /// add-in registers them, on stand-in family documents.
    /// </summary>
    public class ProviderTests
    {
        /// <summary>
        /// "default" and any string not named in the switch register the provider through
        /// AddRevitProvider.
        /// </summary>
        public static TheoryData<string> Generations => new TheoryData<string> { "default", "2019", "2021", "2022", "2023" };

        private static IRevitProvider Provider(string generation)
        {
            // A new GUID in the name gives each theory case a container of its own.
            var context = new ApplicationContext("RevitTests" + Guid.NewGuid().ToString("N"), "1.0", "GalritraTests");
            context.AddGalritraLogging();
            switch (generation)
            {
                case "2019": context.AddRevit2019Provider(); break;
                case "2021": context.AddRevit2021Provider(); break;
                case "2022": context.AddRevit2022Provider(); break;
                case "2023": context.AddRevit2023Provider(); break;
                default: context.AddRevitProvider(); break;
            }
            return context.GetService<IRevitProvider>();
        }

        private static Document FamilyWithType(out FamilyManager familyManager)
        {
            // The family document is made without a template file.
            Document family = new Application().NewFamilyDocument(null);
            familyManager = family.FamilyManager;
            using (var transaction = new Transaction(family, "type"))
            {
                transaction.Start();
                // NewType runs inside a transaction like every other change to the document.
                familyManager.NewType("T1");
                transaction.Commit();
            }
            return family;
        }

        [Theory]
        [MemberData(nameof(Generations))]
        public void MillimetresConvertToInternalFeetAndBack(string generation)
        {
            IRevitProvider provider = Provider(generation);

            // Internal length is in feet: 1524 mm / 304.8 mm per foot = 5.0 ft.
            double feet = provider.ConvertToApi(1524.0, GalritraDisplayUnitType.Millimeters);

            Assert.Equal(5.0, feet, 9);
            // The DUT_ spelling of the unit converts the 5.0 ft back to 1524 mm.
            Assert.Equal(1524.0, provider.ConvertFromApi(GalritraDisplayUnitType.DUT_MILLIMETERS, feet), 9);
            // The object cast picks the overload that takes the unit as object; -253.15 °C +
            // 273.15 = 20 kelvin, the internal temperature unit.
            Assert.Equal(20.0, provider.ConvertToApi(-253.15, (object)GalritraDisplayUnitType.Celsius), 9);
            // Default is no unit: the value passes unchanged.
            Assert.Equal(7.5, provider.ConvertToApi(7.5, GalritraDisplayUnitType.Default));
            // A null parameter also leaves 7.5 unchanged.
            Assert.Equal(7.5, provider.ConvertFromApi((Parameter)null, 7.5));
        }

        [Theory]
        [MemberData(nameof(Generations))]
        public void FamilyParameterOfAGalritraTypeReadsBackItsTypeUnitsAndCatalogStrings(string generation)
        {
            IRevitProvider provider = Provider(generation);
            Document family = FamilyWithType(out FamilyManager familyManager);
            FamilyParameter width, note, flag;
            using (var transaction = new Transaction(family, "parameters"))
            {
                transaction.Start();
                width = provider.AddFamilyManagerParameter(familyManager, "Width", GalritraBuiltInParameterGroup.PG_GEOMETRY, GalritraParameterType.Length, false);
                note = provider.AddFamilyManagerParameter(familyManager, "Note", GalritraBuiltInParameterGroup.PG_DATA, GalritraParameterType.TEXT, true);
                flag = provider.AddFamilyManagerParameter(familyManager, "Flag", GalritraBuiltInParameterGroup.PG_GENERAL, GalritraParameterType.YesNo, false);
                // 250 mm goes through the width parameter's own unit before it is stored, so the
                // type holds feet.
                familyManager.Set(width, provider.ConvertToApi(250.0, width));
                transaction.Commit();
            }

            Assert.Equal(GalritraParameterType.Length, provider.GetParameterType(width.Definition));
            // Assert.Equal compares enum values, so TEXT and Text, and YesNo and YESNO, must have
            // equal values for these checks to pass.
            Assert.Equal(GalritraParameterType.Text, provider.GetParameterType(note.Definition));
            Assert.Equal(GalritraParameterType.YESNO, provider.GetParameterType(flag.Definition));
            Assert.Equal(GalritraBuiltInParameterGroup.PG_DATA, provider.GetParameterGroup(note.Definition));
            // A yes/no parameter is stored as an integer.
            Assert.Equal(StorageType.Integer, flag.StorageType);
            // Reading back through the same parameter turns the stored feet into 250 mm again.
            Assert.Equal(250.0, provider.ConvertFromApi(width, familyManager.CurrentType.AsDouble(width).Value), 9);
            Assert.Equal("MILLIMETERS", provider.GetTypeCatalogString(width));
            Assert.Equal("LENGTH", provider.GetUnitTypeCatalogString(width.Definition));
            Assert.True(provider.IsEqualUnitType(GalritraUnitType.Length, provider.GetUnitTypeObject(width.Definition)));
            // True as long as one listed unit fits the parameter; a list with only Meters does not
            // fit a millimetre parameter.
            Assert.True(provider.MatchesADisplayUnitType(width, new List<GalritraDisplayUnitType> { GalritraDisplayUnitType.UUT_GENERAL, GalritraDisplayUnitType.MILLIMETER }));
            Assert.False(provider.MatchesADisplayUnitType(width, new List<GalritraDisplayUnitType> { GalritraDisplayUnitType.Meters }));
        }

        [Theory]
        [MemberData(nameof(Generations))]
        public void BuiltInParametersAreFoundByTheirGalritraNames(string generation)
        {
            IRevitProvider provider = Provider(generation);
            Document project = new Application().NewProjectDocument(UnitSystem.Metric);
            Level level;
            using (var transaction = new Transaction(project, "level"))
            {
                transaction.Start();
                // The level is created at an elevation of 10.0 in internal feet.
                level = Level.Create(project, 10.0);
                transaction.Commit();
            }

            Parameter story = provider.GetParameter(level, GalritraBuiltInParameter.LEVEL_IS_BUILDING_STORY);

            // A new level counts as a building story, so the parameter reads 1.
            Assert.Equal(1, story.AsInteger());
            Assert.True(provider.IsDefinitionOfBuiltInParameter(story.Definition, GalritraBuiltInParameter.LEVEL_IS_BUILDING_STORY));
            // A parameter the level lacks gives null, and so does a null element.
            Assert.Null(provider.GetParameter(level, GalritraBuiltInParameter.UOB_DataExchangeID));
            Assert.Null(provider.GetParameter(null, GalritraBuiltInParameter.LEVEL_IS_BUILDING_STORY));
        }

        [Theory]
        [MemberData(nameof(Generations))]
        public void EntityDataIsWrittenAndReadInTheGivenDisplayUnit(string generation)
        {
            IRevitProvider provider = Provider(generation);
            var builder = new SchemaBuilder(Guid.NewGuid());
            builder.SetSchemaName("Offsets");
            FieldBuilder field = builder.AddSimpleField("Offset", typeof(double));
            // The unit type is set on the field before the schema is finished.
            provider.SetSchemaUnitType(field, GalritraUnitType.Length);
            var entity = new Entity(builder.Finish());

            provider.SetEntityData("Offset", 2.5, entity, GalritraDisplayUnitType.Meters);

            // 2.5 m written and read back in millimetres gives 2500.
            Assert.Equal(2500.0, provider.GetEntityData<double>("Offset", entity, GalritraDisplayUnitType.Millimeters), 9);
        }
    }
}
