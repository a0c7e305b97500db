/*
 * Drives the SDK's modal dialogs in-process: Sdk.Answering hands each open form to a callback on a
 * timer, and the callback clicks buttons found by Sdk.Links. The tests expect the picker to return
 * the chosen product with all its values, the edit dialog to return what is left after a removal,
 * and an edit call with an empty, languageless selection to show an error form and come back
 * cancelled.
 */
using Microsoft.Extensions.DependencyInjection;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXDELIO.Models;
using IXDELIO.SDK.Controls;
using Xunit;

namespace IXDELIO.SDK.Tests
{
    [Collection(ContentServerCollection.Name)]
    public class DialogTests
    {
        private readonly ContentServerFixture server;

        public DialogTests(ContentServerFixture server)
        {
            this.server = server;
        }

        [Fact]
        public void PickerReturnsTheChosenProductWithItsValues()
        {
            var controls = Sdk.Context(server).GetService<IUOLClientControls>();
            // The timer offers the forms again on every tick, so this flag keeps the product link
            // from being clicked more than once.
            var clicked = false;

            var result = Sdk.Answering(() => controls.ShowEtimClassPickerDialog(null, "Pick", "valve", null), form =>
            {
                // The link may not exist on early ticks while the page is still loading, so a
                // missing link just waits for a later tick.
                var link = Sdk.Links(form).FirstOrDefault(button => button.Text == "Aquaflow ball valve DN 20");
                if (link != null && !clicked)
                {
                    clicked = true;
                    link.PerformClick();
                }
            });

            Assert.False(result.Cancelled);
            var product = Assert.Single(result.CADFilterResult.CADProducts);
            Assert.Equal(1002, product.ProductId);
            // The search text given to the picker is expected back in the result's search
            // criteria.
            Assert.Equal("valve", result.CADFilterResult.SearchCriteria.SearchString);
            Assert.All(product.Properties, property => Assert.NotNull(property.Value));
            Assert.Equal("AF-BV-20", product.Properties.Single(property => property.Code == "uob_prod_ProductCode").Value.Description);
            // PortCode 1 picks the EF008303 value for one port out of several properties that
            // share the same code.
            Assert.Equal(20, product.Properties.Single(property => property.Code == "EF008303" && property.PortCode == 1).Value.NumericValue);
        }

        [Fact]
        public void EditDialogReturnsTheEditedSelection()
        {
            var context = Sdk.Context(server);
            var client = context.GetService<IUOLClient>();
            client.Initialize();
            var products = client.GetProductValuesAsync(new ProductIdFilter { ProductIds = new List<int> { 1001, 2001 } }).Result;
            // Holds the texts already clicked, so each link is pressed at most once across ticks.
            var clicks = new HashSet<string>();

            var result = Sdk.Answering(() => context.GetService<IUOLClientControls>().ShowIXDELIOEditDialog(new[] { new CADFilterResult { CADProducts = products, LanguageCode = "nl" } }), form =>
            {
                var links = Sdk.Links(form);
                // Remove is preferred; Done is clicked only once the remove link is gone.
                var link = links.FirstOrDefault(button => button.Text == "Remove Aquaflow ball valve DN 15") ?? links.FirstOrDefault(button => button.Text == "Done");
                if (link != null && clicks.Add(link.Text))
                {
                    link.PerformClick();
                }
            });

            Assert.False(result.Cancelled);
            Assert.Equal(2001, Assert.Single(result.CADFilterResult.CADProducts).ProductId);
        }

        [Fact]
        public void EditDialogShowsTheServiceErrorAndIsCancelled()
        {
            var controls = Sdk.Context(server).GetService<IUOLClientControls>();
            var shown = new List<string>();

            // The answer closes every form it sees, so the dialog can only end as cancelled.
            var result = Sdk.Answering(() => controls.ShowIXDELIOEditDialog(new[] { new CADFilterResult { CADProducts = new List<CADProduct>() } }), form =>
            {
                shown.Add(form.Name);
                form.Close();
            });

            Assert.True(result.Cancelled);
            Assert.NotEmpty(shown);
            // The error form should appear in place of the browser form.
            Assert.DoesNotContain("Browser", shown);
        }
    }
}
