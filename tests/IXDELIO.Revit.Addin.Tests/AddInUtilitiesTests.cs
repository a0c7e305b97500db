/*
 * Tests the add-in's static helpers one by one. The helpers pick the latest metadata per content
 * and replace characters that type and file names may not contain. They also turn CAD properties
 * into named parameters and compose a family type name from the syntax saved in a project. The
 * last test builds a Revit application and a metric project document and sets the global command
 * data before composing.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.Models;
using IXDELIO.Models;
using IXDELIO.Revit.Addin;
using IXDELIO.Revit.Addin.Models;
using Newtonsoft.Json;
using Xunit;
using Application = Autodesk.Revit.ApplicationServices.Application;

namespace IXDELIO.Revit.Addin.Tests
{
    /// <summary>
    /// The rules the add-in's utilities hold on their own: which metadata is the latest, which
    /// characters names may not carry, how properties are keyed and how type names are composed.
    /// </summary>
    public class AddInUtilitiesTests
    {
        [Fact]
        public void LatestMetadataIsKeptPerContentKey()
        {
            // The metadata differs only in version, language and change day; application, ETIM
            // codes and type are the same for all.
            CADMetadata Metadata(string version, string language, int day) => new CADMetadata
            {
                Application = new CADApplication { Name = "Revit" },
                Etim = new ETIM { ClassCode = "EC000001", ModelCode = "MC000001" },
                Type = "Template",
                LanguageCode = language,
                Version = version,
                ChangeDate = new DateTime(2024, 1, day)
            };
            // Kept as a variable so the result can be checked by reference.
            var newestByDate = Metadata("1.10", "nl", 3);

            // Among the nl entries, 1.10 must beat 1.9 even though 1.9 has the later date, so
            // versions compare as numbers and not as text. Between the two 1.10 entries, the later
            // date (day 3) wins. The en entry stands alone and is kept.
            var latest = IXDELIOAddInUtilities.GetCADMetaDataListLatestVersion(new[]
            {
                Metadata("1.9", "nl", 5), Metadata("1.10", "nl", 1), newestByDate, Metadata("0.3", "en", 1)
            }).ToList();

            Assert.Equal(2, latest.Count);
            Assert.Same(newestByDate, latest.Single(metadata => metadata.LanguageCode == "nl"));
            Assert.Equal("0.3", latest.Single(metadata => metadata.LanguageCode == "en").Version);
        }

        [Fact]
        public void IllegalCharactersInNamesAreReplaced()
        {
            // Each of : { } [ ] | ; < > ? becomes one underscore, e.g. "];<" becomes "___".
            Assert.Equal("Pipe_DN_15__a_b___c_d_", IXDELIOAddInUtilities.ReplaceIllegalTypeNameChars("Pipe:DN{15}[a|b];<c>d?"));
            // In file names the slash and the colon are replaced, while spaces, dashes,
            // parentheses and the extension's dot stay.
            Assert.Equal("Valve - 1_2 (12_30).rfa", "Valve - 1/2 (12:30).rfa".ReplaceIllegalFileNameChars());
        }

        [Fact]
        public void PropertiesAreKeyedByTheirParameterNames()
        {
            var parameters = IXDELIOAddInUtilities.ConvertProperties(new[]
            {
                new CADProperty { Code = "uob_prod_ProductCode", Type = "A", Value = new CADPropertyValue { Description = "P-1" } },
                new CADProperty { Code = "EF000008", PortCode = 2, Type = "N", IsEtimFeature = true, Value = new CADPropertyValue { NumericValue = 12.5 } },
                new CADProperty { Code = "EF000040", Type = "L", IsEtimFeature = true, IsModellingFeature = true, DrawingCode = "Flag", Value = new CADPropertyValue { LogicalValue = true } },
                new CADProperty { Code = "EF000139", Type = "R", IsModellingFeature = true, DrawingCode = "Range", Value = new CADPropertyValue { RangeValue = new CADPropertyRangeValue { Min = 1, Max = 9 } } }
            }, true);

            // Keys keep input order. A plain property keeps its code. An ETIM feature gives
            // EC_code_port_ (port 2 here, 0 by default). A modelling feature gives
            // MC_code_port_drawing code. A property flagged as both gives one key of each kind. A
            // range modelling feature splits into _Min and _Max keys.
            Assert.Equal(new[] { "uob_prod_ProductCode", "EC_EF000008_2_", "EC_EF000040_0_", "MC_EF000040_0_Flag", "MC_EF000139_0_Range_Min", "MC_EF000139_0_Range_Max" }, parameters.Keys);
            Assert.Equal("P-1", parameters["uob_prod_ProductCode"].Value);
            Assert.Equal(12.5, parameters["EC_EF000008_2_"].Value);
            // Type code N maps to Number, and L maps to YesNo.
            Assert.Equal(ParameterValueType.Number, parameters["EC_EF000008_2_"].ValueType);
            Assert.Equal(ParameterValueType.YesNo, parameters["MC_EF000040_0_Flag"].ValueType);
            // The range's Max of 9 is stored as a double.
            Assert.Equal(9.0, parameters["MC_EF000139_0_Range_Max"].Value);
        }

        [Fact]
        public void TypenameIsComposedFromTheSyntaxStoredInTheProject()
        {
            var uiApplication = new UIApplication(new Application());
            var document = uiApplication.ActivateDocument(uiApplication.Application.NewProjectDocument(UnitSystem.Metric)).Document;
            // ComposeFamilyTypename receives only the product, so the project's stored syntax is
            // reached through this global, which must be set first.
            ApplicationGlobals.ExternalCommandData = new ExternalCommandData(uiApplication);
            var product = new CADProduct
            {
                Name = "Product name",
                Properties = new[]
                {
                    new CADProperty { Code = "uob_prod_Brand", Value = new CADPropertyValue { Description = "Acme" } },
                    new CADProperty { Code = "uob_prod_ProductCode", Value = new CADPropertyValue { Description = "X-100" } }
                }
            };

            // With no syntax stored in the project, the type name is just the product name.
            Assert.Equal("Product name", IXDELIOAddInUtilities.ComposeFamilyTypename(product));

            // Each item adds its field's value followed by its delimiter.
            new ExtensibleStorageProjectHelper(document).SetIXDELIOTypenameData(JsonConvert.SerializeObject(new List<TypenameSyntaxItem>
            {
                new TypenameSyntaxItem { FieldType = TypenameFieldType.Brand, DelimiterType = TypenameDelimiterType.SpaceDashSpace },
                new TypenameSyntaxItem { FieldType = TypenameFieldType.Serie, DelimiterType = TypenameDelimiterType.Underscore },
                new TypenameSyntaxItem { FieldType = TypenameFieldType.Productcode, DelimiterType = TypenameDelimiterType.Underscore },
                new TypenameSyntaxItem { FieldType = TypenameFieldType.Freetext, FreeTextValue = "IX" }
            }));

            // Trace: Brand "Acme" plus " - "; Serie has no property, so neither a value nor its
            // underscore is added; Productcode "X-100" plus "_"; then the free text "IX".
            Assert.Equal("Acme - X-100_IX", IXDELIOAddInUtilities.ComposeFamilyTypename(product));
        }
    }
}
