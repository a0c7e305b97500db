/*
 * Checks the SDK's converters against products served by the shared content-server fixture. The
 * tests cover reading nominal diameters and formulas from property values, building a lookup table
 * of products and writing it as CSV, and filling property defaults from content parameters. The
 * constructor builds a context through Sdk.Context, initializes the client and loads products 1001
 * and 1003; xUnit runs it again for each test, so every test gets its own fresh copies of the
 * products.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using IXDELIO.Models;
using IXDELIO.SDK.Converters;
using Newtonsoft.Json;
using Xunit;

namespace IXDELIO.SDK.Tests
{
    [Collection(ContentServerCollection.Name)]
    public class ConverterTests
    {
        private readonly Galritra.ServiceProvider.ApplicationContext context;
        private readonly IList<CADProduct> valves;

        public ConverterTests(ContentServerFixture server)
        {
            context = Sdk.Context(server);
            var client = context.GetService<IUOLClient>();
            client.Initialize();
            // Initialize runs before the fetch, and .Result blocks until the products arrive, so
            // every test starts with both valves loaded in the order requested.
            valves = client.GetProductValuesAsync(new ProductIdFilter { ProductIds = new List<int> { 1001, 1003 } }).Result;
        }

        [Fact]
        public void PropertyValueConverterReadsDiametersAndFormulas()
        {
            var converter = context.GetService<IPropertyValueConverter>();
            var properties = valves[0].Properties;

            // The diameter is expected from digits in the text: the property's description yields
            // 15, "Ball valve (25)" yields 25, and text without digits yields 0.
            Assert.Equal(15m, converter.ConvertDN(properties.Single(property => property.Code == "EF001234").Value.Description));
            Assert.Equal(25m, converter.ConvertDN("Ball valve (25)"));
            Assert.Equal(0m, converter.ConvertDN("three quarter inch"));
            // Tokens are split on "|" with spaces allowed; EF000049_0_ is expected to resolve to
            // 62 and EF008303_1_ to 15, giving 62 - 15 + 3 = 50.
            Assert.Equal(62 - 15 + 3, converter.CalculateFormula("EF000049_0_ | - | EF008303_1_ | + | 3", properties));
            // A formula that starts with an operator is expected to give 0, while a trailing
            // operator is ignored and leaves 62.
            Assert.Equal(0, converter.CalculateFormula("-|EF000049_0_", properties));
            Assert.Equal(62, converter.CalculateFormula("EF000049_0_|+", properties));
        }

        [Fact]
        public void DataTableConverterWritesALookupTableOfTheProducts()
        {
            var converter = context.GetService<IDataTableConverter>();
            var headers = new[] { "EF000049_0_Length##length##millimeters", "EF001234_0_DN##other##", "EF002169_0_T_Min", "EF000116_0_LV##other##", "uob_prod_ProductCode##other##", "Remark##other##", "Unknown##length##millimeters" };

            // With false as the fourth argument, the unmapped headers Remark and Unknown stay as
            // columns: Remark comes out empty and Unknown, a length column, comes out 0. Lengths
            // are written with two decimals, and the first column holds each product's description
            // under an empty header.
            var table = converter.Create(headers, valves, true, false);
            var csv = new StreamReader(converter.WriteToCsvStream(table)).ReadToEnd();

            Assert.Equal(",EF000049_0_Length##length##millimeters,EF001234_0_DN##other##,EF002169_0_T_Min,EF000116_0_LV##other##,uob_prod_ProductCode##other##,Remark##other##,Unknown##length##millimeters\r\n" +
                         "Aquaflow ball valve DN 15,62.00,EV000115,-10,1,AF-BV-15,,0\r\n" +
                         "Aquaflow ball valve DN 25 (butterfly handle),84.00,EV000125,-10,0,AF-BV-25B,,0\r\n", csv);

            // By default the headers that no property maps are left out.
            Assert.Equal(new[] { "Column1", "EF000049_0_Length##length##millimeters", "EF001234_0_DN##other##", "EF002169_0_T_Min", "EF000116_0_LV##other##", "uob_prod_ProductCode##other##" },
                converter.Create(headers, valves, true).Columns.Cast<System.Data.DataColumn>().Select(column => column.ColumnName));
        }

        [Fact]
        public void DefaultValuesComeFromTheContentParametersUnlessChosen()
        {
            // The assertions read these same property objects after SetValues has run on this
            // list.
            var properties = valves[0].Properties.ToList();
            var length = properties.Single(property => property.Code == "EF000049");
            var width = properties.Single(property => property.Code == "EF000008");
            var lever = properties.Single(property => property.Code == "EF000116");
            var temperature = properties.Single(property => property.Code == "EF002169");
            var productCode = properties.Single(property => property.Code == "uob_prod_ProductCode");
            // A selected property is expected to keep its value, so width stays 45 even though the
            // parameters offer 99.
            width.Selected = true;
            var parameters = new List<CADObjectParameter>
            {
                new CADObjectParameter { Name = "MC_EF000049_0_L", Value = "70.5", ValueType = "N" },
                new CADObjectParameter { Name = "MC_EF000008_0_W", Value = "99", ValueType = "N" },
                new CADObjectParameter { Name = "EC_EF000116_0_LV", Value = "false", ValueType = "L" },
                new CADObjectParameter { Name = "EC_EF002169_0_T_Max", Value = "95", ValueType = "N" },
                new CADObjectParameter { Name = "uob_prod_ProductCode", Value = "AF-BV-15-S", ValueType = "A" }
            };

            // The parameters reach the setter as JSON in ParameterInfo. Only the maximum
            // temperature is supplied, so the minimum is expected to keep -10.
            context.GetService<IDefaultPropertyValueSetter>().SetValues(properties, new CADMetadata { ParameterInfo = JsonConvert.SerializeObject(parameters) });

            Assert.Equal(70.5, length.Value.NumericValue);
            Assert.Equal(45, width.Value.NumericValue);
            Assert.False(lever.Value.LogicalValue);
            Assert.Equal(-10, temperature.Value.RangeValue.Min);
            Assert.Equal(95, temperature.Value.RangeValue.Max);
            Assert.Equal("AF-BV-15-S", productCode.Value.Description);
        }
    }
}
