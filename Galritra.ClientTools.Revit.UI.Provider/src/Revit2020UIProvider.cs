/*
 * Finds elements in an open Revit document by whether a parameter, given by its numeric id, has a
 * value, and overrides two queries of the 2019 provider. Each query runs inside a monitored
 * execution block that records its arguments and timing. On any exception, a query logs it and
 * returns the list built so far instead of throwing. The first query looks only at non-type
 * elements in the active view. The second searches the whole document, checks each match by
 * parameter name, and also adds family types whose instances pass the same check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit.DB;
using Autodesk.Revit.UI;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.UI.Provider
{
    class Revit2020UIProvider : Revit2019UIProvider, IRevitUIProvider
    {
        /// <summary>
        /// The same context is also passed to the base class; it is used here to open the monitored
        /// blocks of the two overrides.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public Revit2020UIProvider(IMonitoredExecutionContext monitoredExecutionContext) : base(
            monitoredExecutionContext)
        {
            this.monitoredExecutionContext = monitoredExecutionContext;
        }

        #region IRevitUIProvider

        public override IList<Element> GetSelectionByParameterHasValue(UIDocument uiDocument,
            int parameterId, bool invert)
        {
            // Disposing the block at the end of the using statement closes the monitoring that
            // started here, including the timing.
            using (var monitoredExecutionBlock = this.monitoredExecutionContext
                       .MonitorMethod<Revit2020UIProvider>("GetSelectionByParameterHasValue")
                       .WithParameter("uiDocument", uiDocument)
                       .WithParameter("parameterId", parameterId)
                       .WithParameter("invert", invert)
                       .WithTiming())
            {
                // The list is created before the try so that the catch can return it; here it is
                // replaced only on success, so a failure returns an empty list.
                var result = new List<Element>();

                try
                {
                    // With no document, the result is an empty list, not an exception.
                    if (uiDocument is null)
                    {
                        return result;
                    }

                    // When invert is false, the query keeps elements whose parameter has a value;
                    // when it is true, it keeps those whose parameter has none.
                    var parameterRule = invert
                        ? ParameterFilterRuleFactory.CreateHasNoValueParameterRule(new ElementId(parameterId))
                        : ParameterFilterRuleFactory.CreateHasValueParameterRule(new ElementId(parameterId));
                    var elementParameterFilter = new ElementParameterFilter(parameterRule);

                    // Passing the active view's id limits the search to elements in that view, and
                    // element types are excluded.
                    result = new FilteredElementCollector(uiDocument.Document, uiDocument.ActiveView.Id)
                        .WhereElementIsNotElementType()
                        .WherePasses(elementParameterFilter).ToElements().ToList();
                    return result;
                }
                catch (Exception e)
                {
                    monitoredExecutionBlock.LogException(e);
                    return result;
                }
            }
        }

        public override IList<Element> GetSelectionByParameterHasValueIncludingTypeParams(UIDocument uiDocument,
            int parameterId, bool invert)
        {
            using (var monitoredExecutionBlock = this.monitoredExecutionContext
                       .MonitorMethod<Revit2020UIProvider>("GetSelectionByParameterHasValueIncludingTypeParams")
                       .WithParameter("uiDocument", uiDocument)
                       .WithParameter("parameterId", parameterId)
                       .WithParameter("invert", invert)
                       .WithTiming())
            {
                var result = new List<Element>();

                try
                {
                    if (uiDocument is null)
                    {
                        return result;
                    }

                    // Only the name is used below (the element's Name, or the built-in parameter's
                    // label when there is no element), to look the parameter up on each instance.
                    var parameterElt = uiDocument.Document.GetElement(new ElementId(parameterId));
                    var parameterName = parameterElt?.Name ?? LabelUtils.GetLabelFor((BuiltInParameter)parameterId);

                    var parameterRule = invert
                        ? ParameterFilterRuleFactory.CreateHasNoValueParameterRule(new ElementId(parameterId))
                        : ParameterFilterRuleFactory.CreateHasValueParameterRule(new ElementId(parameterId));
                    var elementParameterFilter = new ElementParameterFilter(parameterRule);

                    // Unlike the other query, this one searches the whole document rather than
                    // only the active view.
                    var elementCollector = new FilteredElementCollector(uiDocument.Document)
                        .WhereElementIsNotElementType()
                        .WherePasses(elementParameterFilter).ToElements().ToList();

                    foreach (var element in elementCollector)
                    {
                        // The parameter is looked up by the name found above, and elements that
                        // have no parameter of that name are skipped.
                        var elementParameter = element.LookupParameter(parameterName);
                        if (elementParameter is null)
                        {
                            continue;
                        }

                        // String parameters count only when non-empty, or only when empty with invert
                        // set; any other storage type counts whatever its value.
                        if (elementParameter.StorageType != StorageType.String || (
                                elementParameter.StorageType == StorageType.String &&
                                string.IsNullOrEmpty(elementParameter.AsString()) == invert))
                        {
                            result.Add(element);
                        }
                    }

                    // Element types that pass the same filter are handled next, through their
                    // placed instances.
                    var elementTypeCollector = new FilteredElementCollector(uiDocument.Document)
                        .WhereElementIsElementType()
                        .WherePasses(elementParameterFilter).ToElements().ToList();

                    foreach (var element in elementTypeCollector.ToList())
                    {
                        // Only family types are checked; any other element type is ignored.
                        if (element is not FamilySymbol symbol)
                        {
                            continue;
                        }

                        var typeId = symbol.Id;
                        // Every family instance in the document is scanned, and only those placed
                        // from this type are kept.
                        var instances = new FilteredElementCollector(symbol.Document)
                            .OfClass(typeof(FamilyInstance)).Where(e => e.GetTypeId().Equals(typeId)).ToList();

                        foreach (var instance in instances)
                        {
                            var elementParameter = instance.LookupParameter(parameterName);
                            if (elementParameter is null)
                            {
                                continue;
                            }

                            // This is the same string test as above, applied to the instance's
                            // parameter.
                            if (elementParameter.StorageType != StorageType.String || (
                                    elementParameter.StorageType == StorageType.String &&
                                    string.IsNullOrEmpty(elementParameter.AsString()) == invert))
                            {
                                // The type itself is added, not the instance, once for each
                                // instance that passes, so a type with three such instances
                                // appears three times.
                                result.Add(element);
                            }
                        }
                    }

                    return result;
                }
                catch (Exception e)
                {
                    // Elements already added stay in the returned list after the exception is
                    // logged.
                    monitoredExecutionBlock.LogException(e);
                    return result;
                }
            }
        }

        #endregion
    }
}
