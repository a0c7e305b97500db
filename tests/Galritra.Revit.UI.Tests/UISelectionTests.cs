/*
 * Tests the selection manager that AddGalritraClientToolsForRevitUI registers for a given version
 * string. The constructor builds a project with two placed instances of one family type; only
 * "commented" has an instance comment. xUnit makes a new instance per test, so each test starts
 * from its own project and UIDocument. SelectionManager creates a fresh context with the data
 * provider and the UI tools of the version under test. Tests set the UI selection or a
 * FilterCriterium and compare the returned element ids in order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI;
using Galritra.ClientTools.Revit.Provider;
using Galritra.ClientTools.Revit.UI;
using Galritra.ClientTools.Revit.UI.Managers;
using Galritra.ClientTools.Revit.UI.Models;
using Galritra.ServiceProvider;
using Microsoft.Extensions.DependencyInjection;
using Xunit;

namespace Galritra.Revit.UI.Tests
{
    public class UISelectionTests
    {
        private readonly Document project;
        private readonly UIDocument uiDocument;
        private readonly FamilyInstance commented;
        private readonly FamilyInstance plain;

        public UISelectionTests()
        {
            // A project with two placed instances of a loaded family; only the first carries a comment.
            var application = new Application("2023");
            // The family gets one type, "Small", so loading it into the project gives a symbol to
            // place.
            var family = application.NewFamilyDocument(null);
            using (var transaction = new Transaction(family, "type"))
            {
                transaction.Start();
                family.FamilyManager.NewType("Small");
                transaction.Commit();
            }
            project = application.NewProjectDocument(UnitSystem.Metric);
            // The family is loaded into the project, and its first symbol is looked up there.
            var symbol = (FamilySymbol)project.GetElement(family.LoadFamily(project).GetFamilySymbolIds().First());
            using (var transaction = new Transaction(project, "place"))
            {
                transaction.Start();
                // A symbol has to be activated before instances of it can be placed.
                symbol.Activate();
                commented = project.Create.NewFamilyInstance(XYZ.Zero, symbol, StructuralType.NonStructural);
                plain = project.Create.NewFamilyInstance(new XYZ(10, 0, 0), symbol, StructuralType.NonStructural);
                // Only the first instance gets a comment, which the has-value queries below depend
                // on.
                commented.get_Parameter(BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS).Set("checked");
                transaction.Commit();
            }
            uiDocument = new UIDocument(project);
        }

        /// <summary>The UI managers as the add-in registers them, with the data provider of the same version.</summary>
        private static ISelectionManager SelectionManager(string revitVersion)
        {
            var context = new ApplicationContext("UITests" + Guid.NewGuid().ToString("N"), "1.0", "GalritraTests");
            context.AddRevitProvider();
            context.AddGalritraClientToolsForRevitUI(revitVersion);
            return context.GetService<ISelectionManager>();
        }

        [Fact]
        public void SelectedElementsAreTheUIDocumentsSelectionStillInTheDocument()
        {
            ElementId deleted;
            using (var transaction = new Transaction(project, "delete"))
            {
                transaction.Start();
                // An instance created and deleted in one transaction leaves an id that is no
                // longer in the document.
                var extra = project.Create.NewFamilyInstance(XYZ.Zero, commented.Symbol, StructuralType.NonStructural);
                deleted = extra.Id;
                project.Delete(deleted);
                transaction.Commit();
            }
            // The selection order is plain, then the deleted id, then commented.
            uiDocument.Selection.SetElementIds(new List<ElementId> { plain.Id, deleted, commented.Id });

            var selected = SelectionManager("2023").GetSelectedElements(uiDocument);

            // The result keeps the selection order and drops the id whose element no longer
            // exists.
            Assert.Equal(new[] { plain.Id, commented.Id }, selected.Select(e => e.Id));
        }

        /// <summary>
        /// Before 2020 the provider reads HasValue of each element's parameter; from 2020 on it filters with the
        /// has-value rules. Both keep the instances of the active view whose parameter has (or lacks) a value.
        /// </summary>
        [Theory]
        [InlineData("2018")]
        [InlineData("2021")]
        public void QueryByHasValueSelectsInstancesWithOrWithoutAValue(string revitVersion)
        {
            var selectionManager = SelectionManager(revitVersion);
            // The built-in parameter enum value is cast to int to serve as the parameter id.
            var criterium = new FilterCriterium { ParameterId = (int)BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS };

            criterium.Operator = FilterOperator.HasValue;
            // Only the instance whose comment is set has a value.
            Assert.Equal(new[] { commented.Id }, selectionManager.GetElementsByQuery(uiDocument, criterium).Select(e => e.Id));

            criterium.Operator = FilterOperator.HasNoValue;
            // HasNoValue gives the other instance, the one without a comment.
            Assert.Equal(new[] { plain.Id }, selectionManager.GetElementsByQuery(uiDocument, criterium).Select(e => e.Id));
        }

        [Fact]
        public void QueryByHasValueIncludingTypeParametersTakesABuiltInParameter()
        {
            var selectionManager = SelectionManager("2021");
            // Allowing type parameters does not change the result here, since the comment is set
            // only on the instance.
            var criterium = new FilterCriterium { ParameterId = (int)BuiltInParameter.ALL_MODEL_INSTANCE_COMMENTS, AllowTypeParameters = true };

            criterium.Operator = FilterOperator.HasValue;
            Assert.Equal(new[] { commented.Id }, selectionManager.GetElementsByQuery(uiDocument, criterium).Select(e => e.Id));

            criterium.Operator = FilterOperator.HasNoValue;
            Assert.Equal(new[] { plain.Id }, selectionManager.GetElementsByQuery(uiDocument, criterium).Select(e => e.Id));
        }
    }
}
