/*
 * Reads, queries and interactively picks Revit elements for a UI document, and lists a document's
 * levels. Most instance methods open a timed monitoring block from the injected context, then log
 * any unexpected exception through it and rethrow. A user cancelling a pick is swallowed and
 * yields an empty result or null. Query operators are turned into Revit parameter filter rules.
 * Has-value cases go to the UI provider, and the Revit provider builds string rules. Interactive
 * picks limit candidates through TypeSelectionFilter, which admits elements by runtime type.
 */
using Autodesk.Revit.DB;
using Autodesk.Revit.Exceptions;
using Autodesk.Revit.UI;
using Autodesk.Revit.UI.Selection;
using Galritra.ClientTools.Revit.UI.Models;
using Galritra.ClientTools.Revit.UI.Provider;
using Galritra.ClientTools.Revit.Provider;
using Galritra.Logging;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Galritra.ClientTools.Revit.UI.Managers
{
    internal partial class SelectionManager : ISelectionManager
    {
        /// <summary>
        /// Each public call opens a timed block from this context, and the values passed to
        /// WithParameter are attached to that block.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;
        /// <summary>
        /// Answers the has-value and has-no-value queries in GetElementsByQuery.
        /// </summary>
        private readonly IRevitUIProvider revitUIProvider;
        /// <summary>
        /// Used only to build string filter rules, which carry the case-sensitivity flag.
        /// </summary>
        private readonly IRevitProvider revitProvider;

        public SelectionManager(
            IMonitoredExecutionContext monitoredExecutionContext,
            IRevitUIProvider revitUIProvider,
            IRevitProvider revitProvider) {
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.revitUIProvider = revitUIProvider;
            this.revitProvider = revitProvider;
        }

        /// <summary>
        /// Get the selected elements.
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <exception cref="ArgumentException">Thrown if one of the parameters is null</exception>
        /// <exception cref="ArgumentNullException">The exception that is thrown when one of the arguments provided to a method is not valid.</exception>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> GetSelectedElements(UIDocument uiDocument)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(GetSelectedElements)).
                WithParameter("uiDocument", uiDocument).
                WithTiming()) {
                var elementCollection = new List<Element>();

                try {
                    // Ids from the current UI selection are resolved against the document. Ids
                    // resolving to null are skipped, so the result can be shorter than the
                    // selection; an empty selection gives an empty list.
                    foreach (var id in uiDocument.Selection.GetElementIds()) {
                        var element = uiDocument.Document.GetElement(id);
                        if (element != null) {
                            elementCollection.Add(element);
                        }
                    }
                } catch (Exception ex) {
                    // Failures are logged in the monitoring block and rethrown, so the caller gets
                    // an exception, not a partial list.
                    monitoredExecutionBlock.LogException(ex);
                    elementCollection.Clear();
                    throw;
                }

                return elementCollection;
            }
        }

        /// <summary>
        /// Get all elements in project
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> GetElementsInProject(UIDocument uiDocument)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(GetElementsInProject)).
                WithParameter("uiDocument", uiDocument).
                WithTiming()) {
                var elementCollection = new List<Element>();

                try {
                    // Collects every non-type element in the whole document, not limited to a
                    // view; element types such as family symbols are excluded.
                    elementCollection = new FilteredElementCollector(uiDocument.Document)
                        .WhereElementIsNotElementType()
                        .ToElements().ToList();
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    elementCollection.Clear();
                    throw;
                }

                return elementCollection;
            }
        }
        /// <summary>
        /// Get all elements in the given view (including all that are nested into other elements)
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="viewId">The view id.</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> GetElementsInView(UIDocument uiDocument, ElementId viewId)
        {
            // Shorthand that keeps nested family instances.
            return GetElementsInView(uiDocument, viewId, true);
        }
        /// <summary>
        /// Get all elements in the given view
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="viewId">The view id.</param>
        /// <param name="allowNested">set true to allow return nested elements</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> GetElementsInView(UIDocument uiDocument, ElementId viewId, bool allowNested)
        {
            // This block wraps the five-argument overload, which opens its own block, so one call
            // produces two nested monitoring blocks.
            using (monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(GetElementsInView)).
                WithParameter("uiDocument", uiDocument).
                WithTiming()) {
                // Runs without crop box filtering and without family name exclusions.
                return GetElementsInView(uiDocument, viewId, allowNested, false, null);
            }
        }
        /// <summary>
        /// Get all elements in the given view
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="viewId">The view id.</param>
        /// <param name="allowNested">set true to allow return nested elements</param>
        /// <param name="useCropboxFilter">if true skip elements not stored in geometry range of cropbox</param>
        /// <param name="familyNamesToFilter">List of family name which should be skipped</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> GetElementsInView(UIDocument uiDocument, ElementId viewId, bool allowNested, bool useCropboxFilter, IList<string> familyNamesToFilter = null)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(GetElementsInView)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("viewId", viewId).
                WithParameter("allowNested", allowNested).
                WithParameter("useCropboxFilter", useCropboxFilter).
                WithTiming()) {
                var elementCollection = new List<Autodesk.Revit.DB.Element>();
                try {
                    // Scoping the collector to the view makes only elements the Revit API reports
                    // for that view candidates; element types are excluded.
                    var filter = new FilteredElementCollector(uiDocument.Document, viewId).WhereElementIsNotElementType();
                    // The as-cast yields null when viewId does not resolve to a View, and that
                    // null is what SetViewCropBoxFilter then receives.
                    var viewElement = uiDocument.Document.GetElement(viewId) as View;
                    // The crop box step works on the collector, so it has to run before ToElements
                    // enumerates it below.
                    if (useCropboxFilter) SetViewCropBoxFilter(viewElement, filter);

                    foreach (var element in filter.ToElements()) {                        
                        if (element is FamilyInstance) {
                            var fi = element as FamilyInstance;
                            // Family instances must pass two tests. A nested instance, meaning one
                            // with a non-null SuperComponent, is kept only when allowNested is
                            // true. The family name must also be absent from familyNamesToFilter,
                            // compared case-insensitively. With the list ["Door"], an instance of
                            // family "door" is dropped; with allowNested false, an instance nested
                            // inside a door is dropped.
                            if ((allowNested || fi.SuperComponent == null) &&
                                (familyNamesToFilter == null || 
                                !familyNamesToFilter.Contains(fi.Symbol.FamilyName, StringComparer.InvariantCultureIgnoreCase))) {
                                elementCollection.Add(element);
                            }
                        } else {
                            // Elements that are not family instances skip both the nesting and
                            // family name tests and are always kept.
                            elementCollection.Add(element);
                        }
                    }
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    elementCollection.Clear();
                    throw;
                }
                return elementCollection;
            }
        }

        /// <summary>
        /// Get elements filtered by query
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="filterCriterium">filter criterium</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> GetElementsByQuery(UIDocument uiDocument, FilterCriterium filterCriterium)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(GetElementsByQuery)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("filterCriterium", filterCriterium).
                WithTiming()) {
                var elementCollection = new List<Element>();
                try {
                    // A null document or criterion gives an empty list instead of an exception.
                    if (uiDocument == null || filterCriterium == null) {
                        return elementCollection;
                    }
                    // Has-value and has-no-value queries need no comparison value and go straight
                    // to the UI provider, whose list is returned as is. The flag passed is true
                    // for HasNoValue and false for HasValue. AllowTypeParameters switches to the
                    // IncludingTypeParams provider method.
                    if (filterCriterium.Operator.Equals(FilterOperator.HasNoValue) ||
                        filterCriterium.Operator.Equals(FilterOperator.HasValue)) {
                        if (filterCriterium.AllowTypeParameters) {
                            return revitUIProvider.GetSelectionByParameterHasValueIncludingTypeParams(uiDocument,
                                filterCriterium.ParameterId,
                                filterCriterium.Operator.Equals(FilterOperator.HasNoValue));
                        } else {
                            return revitUIProvider.GetSelectionByParameterHasValue(uiDocument,
                                filterCriterium.ParameterId,
                                filterCriterium.Operator.Equals(FilterOperator.HasNoValue));
                        }
                    } else {
                        // A numeric and a string evaluator are both chosen here, and
                        // FilterValueType later decides which one is used. The defaults therefore
                        // matter: BeginsWith on a Double value keeps the Greater evaluator, and
                        // GreaterThan on a string value keeps Contains.
                        var inverted = false;
                        FilterNumericRuleEvaluator numericFilter = new FilterNumericGreater();
                        FilterStringRuleEvaluator stringFilter = new FilterStringContains();
                        switch (filterCriterium.Operator) {
                            case FilterOperator.BeginsWith:
                                stringFilter = new FilterStringBeginsWith();
                                break;
                            case FilterOperator.EndsWith:
                                stringFilter = new FilterStringEndsWith();
                                break;
                            case FilterOperator.Equals:
                                stringFilter = new FilterStringEquals();
                                numericFilter = new FilterNumericEquals();
                                break;
                            case FilterOperator.GreaterThan:
                                numericFilter = new FilterNumericGreater();
                                break;
                            // Greater-or-equal is the negation of Less, because inverted makes
                            // ElementParameterFilter keep elements failing the rule. Against 5, a
                            // value of 5 is not less and is kept, while 4 is less and is dropped.
                            case FilterOperator.GreaterThanOrEqual:
                                numericFilter = new FilterNumericLess();
                                inverted = true;
                                break;
                            case FilterOperator.LessThan:
                                numericFilter = new FilterNumericLess();
                                break;
                            case FilterOperator.LessThanOrEqual:
                                // Less-or-equal is the negation of Greater: against 5, a value of
                                // 5 is not greater and is kept, while 6 is dropped.
                                numericFilter = new FilterNumericGreater();
                                inverted = true;
                                break;
                            // NotContains and NotEquals reuse the positive evaluators with
                            // inverted set.
                            case FilterOperator.NotContains:
                                stringFilter = new FilterStringContains();
                                inverted = true;
                                break;
                            case FilterOperator.NotEquals:
                                stringFilter = new FilterStringEquals();
                                numericFilter = new FilterNumericEquals();
                                inverted = true;
                                break;
                            // Any operator without its own case falls back to substring matching
                            // for string values.
                            default:
                                stringFilter = new FilterStringContains();
                                break;
                        }

                        // ParameterId is an integer wrapped in an ElementId; it names the
                        // parameter read from each element.
                        var valueProvider = new ParameterValueProvider(new ElementId(filterCriterium.ParameterId));
                        FilterRule fRule;
                        switch (filterCriterium.FilterValueType) {
                            case FilterValueType.Int:
                            case FilterValueType.YesNo:
                                // Yes/no values are compared as integers. Value goes through
                                // int.Parse, so a non-integer string throws FormatException, which
                                // is logged and rethrown below.
                                fRule = new FilterIntegerRule(valueProvider, numericFilter, int.Parse(filterCriterium.Value));
                                break;
                            case FilterValueType.Double:
                                // double.Parse uses the current culture, so the decimal separator
                                // in Value must match it. The last argument is the comparison
                                // tolerance.
                                fRule = new FilterDoubleRule(valueProvider, numericFilter, double.Parse(filterCriterium.Value), 0.000001);
                                break;
                            default:
                                // String rules come from the Revit provider, together with the
                                // criterion's case-sensitivity flag.
                                fRule = revitProvider.GetFilterStringRule(valueProvider, stringFilter, filterCriterium.Value, filterCriterium.CaseSensitive);
                                break;
                        }

                        // The second argument inverts the rule, which is how the negated operators
                        // chosen above take effect.
                        var filter = new ElementParameterFilter(fRule, inverted);
                        // Only non-type elements in the active view are searched, not the whole
                        // document.
                        elementCollection = new FilteredElementCollector(uiDocument.Document, uiDocument.ActiveView.Id).
                            WhereElementIsNotElementType().
                            WherePasses(filter).
                            ToElements().ToList();
                    }
                } catch (Exception ex) {
                    monitoredExecutionBlock.LogException(ex);
                    elementCollection.Clear();
                    throw;
                }
                return elementCollection;
            }
        }

        /// <summary>
        /// Select a reference.
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="selectionType">Type of the selection.</param>
        /// <param name="message">The message.</param>
        /// <param name="skipPreselection">if set to <c>true</c> [skip preselection].</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> SelectElements(UIDocument uiDocument, Type selectionType, string message, bool skipPreselection = false)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(SelectElements)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("selectionType", selectionType).
                WithParameter("message", message).
                WithParameter("skipPreselection", skipPreselection).
                WithTiming()) {
                var elementCollection = new List<Element>();

                try {
                    // With skipPreselection true the current selection is ignored, so the user is
                    // always prompted.
                    var ids = skipPreselection ? null : uiDocument.Selection.GetElementIds();

                    // With no preselection to use, the user picks elements with message as the
                    // prompt, limited by runtime type through TypeSelectionFilter.
                    if (ids == null || ids.Count == 0) {
                        var referenceCollection = uiDocument.Selection.PickObjects(ObjectType.Element, new TypeSelectionFilter(selectionType), message);
                        foreach (var reference in referenceCollection) {
                            var element = uiDocument.Document.GetElement(reference);
                            if (element != null) {
                                elementCollection.Add(element);
                            }
                        }
                    } else {
                        // A non-empty preselection is narrowed to elements of selectionType with
                        // ElementClassFilter instead of prompting.
                        var filteredElementCollector = new FilteredElementCollector(uiDocument.Document, ids);
                        filteredElementCollector.WherePasses(new ElementClassFilter(selectionType));
                        elementCollection = filteredElementCollector.ToList();

                        // If nothing preselected matches, the UI selection is cleared and the
                        // method calls itself with skipPreselection true. That call always takes
                        // the pick branch, so the recursion stops after one level. For example,
                        // preselecting two walls and asking for FamilyInstance clears the walls
                        // and prompts.
                        if (elementCollection.Count == 0) {
                            uiDocument.Selection.SetElementIds(new List<ElementId>());
                            elementCollection = SelectElements(uiDocument, selectionType, message, true).ToList();
                        }
                    }
                } catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                    // _ignore
                    elementCollection.Clear();
                } catch (Exception ex) {
                    // A cancelled pick is caught above and gives an empty list; any other
                    // exception is logged and rethrown.
                    monitoredExecutionBlock.LogException(ex);
                    elementCollection.Clear();
                    throw;
                }

                return elementCollection;
            }
        }

        /// <summary>
        /// Select a reference.
        /// </summary>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="selectionType">Type of the selection.</param>
        /// <param name="message">The Status bar prompt.</param>
        /// <param name="preSelectedElements">collection of elements should be preselected</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<Element> SelectElements(UIDocument uiDocument, Type selectionType, string message, IList<Element> preSelectedElements = null)
        {
            using (var monitoredExecutionBlock = monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(SelectElements)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("selectionType", selectionType).
                WithParameter("message", message).
                WithParameter("preSelectedElements", preSelectedElements).
                WithTiming()) {
                var elementCollection = new List<Element>();

                try {
                    // Each preselected element becomes a Reference that PickObjects shows as
                    // already chosen, and null means nothing is chosen at the start. Unlike the
                    // other overload, this one always prompts.
                    var preSelected = new List<Reference>();
                    if (preSelectedElements != null) {
                        preSelected.AddRange(preSelectedElements.Select(e => new Reference(e)));
                    }

                    var referenceCollection = uiDocument.Selection.PickObjects(ObjectType.Element, new TypeSelectionFilter(selectionType), message, preSelected);
                    foreach (var reference in referenceCollection) {
                        var element = uiDocument.Document.GetElement(reference);
                        if (element != null) {
                            elementCollection.Add(element);
                        }
                    }
                } catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                    // _ignore
                    elementCollection.Clear();
                } catch (Exception ex) {
                    // Cancellation gives an empty list, not the preselected elements.
                    monitoredExecutionBlock.LogException(ex);
                    elementCollection.Clear();
                    throw;
                }
                return elementCollection;
            }
        }

        /// <summary>
        /// Selects the elements of type.
        /// </summary>
        /// <typeparam name="T"></typeparam>
        /// <param name="uiDocument">An object that represents the Revit user interface in a single project document.</param>
        /// <param name="message">The message.</param>
        /// <exception cref="Galritra.Logging.GalritraServiceResolveException">If mandatory service dependencies are missing</exception>
        /// <returns></returns>
        public IList<T> SelectElementsOfType<T>(UIDocument uiDocument, string message)
        {
            // Declared outside the monitoring block and returned after the block is disposed. A
            // cancelled pick leaves it empty, because PickObjects throws before the loop runs.
            IList<T> elementCollection = new List<T>();

            // The block is not kept in a variable, so nothing here logs exceptions. Only
            // cancellation is caught, and other failures reach the caller.
            using (monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(SelectElementsOfType)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("message", message).
                WithTiming()) {
                try {
                    // During the pick, candidates are limited to instances of T or its subclasses.
                    ISelectionFilter selectionFilter = new TypeSelectionFilter(typeof(T));

                    var reference = uiDocument.Selection.PickObjects(ObjectType.Element, selectionFilter, message);
                    foreach (var r in reference) {
                        var element = uiDocument.Document.GetElement(r.ElementId);
                        if (element != null) {
                            // The element is cast directly to T. Only elements passing
                            // TypeSelectionFilter for T get
                            // here. Other exceptions are not caught or logged here.
                            elementCollection.Add((T)(object)element);
                        }
                    }
                } catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                    // _ignore
                }
            }

            return elementCollection;
        }

        public XYZ PickPoint(UIDocument uiDocument, string message, ObjectSnapTypes snapTypes)
        {
            XYZ point = null;
            using (monitoredExecutionContext.MonitorMethod<SelectionManager>(nameof(PickPoint)).
                WithParameter("uiDocument", uiDocument).
                WithParameter("message", message).
                WithParameter("snapTypes", snapTypes).
                WithTiming()) {
                try {
                    var doc = uiDocument.Document;
                    // When the active view has no sketch plane, one is created through the view
                    // origin, facing the view direction, and assigned to the view so the point
                    // pick has a work plane.
                    var activeView = uiDocument.Document.ActiveView;

                    if (activeView.SketchPlane == null) {
                        using (var t = new Transaction(doc, "set workPlane for view " + activeView.Name)) {
                            // A transaction is started only when the document is not already
                            // modifiable. If a caller's transaction is already open, the sketch
                            // plane is created inside it and committed with it.
                            var setModifiable = !doc.IsModifiable;

                            if (setModifiable) {
                                t.Start();
                            }

                            // create sketch plane for active view
                            var pln = Plane.CreateByNormalAndOrigin(activeView.ViewDirection, activeView.Origin);
                            var skPlane = SketchPlane.Create(doc, pln);
                            activeView.SketchPlane = skPlane;

                            if (setModifiable)
                                t.Commit();
                        }
                    }
                    // A null message becomes the prompt "Select Point".
                    if (message == null) message = string.Format("Select {0}", "Point");

                    point = uiDocument.Selection.PickPoint(snapTypes, message);
                } catch (Autodesk.Revit.Exceptions.OperationCanceledException) {
                    // Cancelling returns null; other exceptions are not caught and reach the
                    // caller without being logged.
                    return null;
                }
            }
            return point;
        }

        /// <summary>
        /// Static helper with no monitoring. It returns levels keyed by their elevation value, so
        /// the SortedList orders them ascending by elevation.
        /// </summary>
        public static SortedList GetDocumentLevels(Document document, bool buildingStoryOnly = true)
        {
            var levels = new SortedList();

            var elementIterator = new FilteredElementCollector(document).
                OfClass(typeof(Level)).
                GetElementIterator();

            // Reset places the iterator before the first element, so the first MoveNext returns
            // it.
            elementIterator.Reset();
            while (elementIterator.MoveNext()) {
                if (elementIterator.Current is Level level) {
                    // One level per elevation is kept: the first one in collector order that
                    // passes the building story test. A skipped level is never added, so a later
                    // building-story level at the same elevation can still take that key.
                    if (!levels.ContainsKey(level.Elevation)) {
                        if (buildingStoryOnly) {
                            // The flag is read as an integer; 0 leaves the level out when
                            // buildingStoryOnly is true.
                            var buildingStory = level.get_Parameter(BuiltInParameter.LEVEL_IS_BUILDING_STORY).AsInteger();
                            if (buildingStory == 0) {
                                continue;
                            }
                        }
                        levels.Add(level.Elevation, level);
                    }
                }
            }

            return levels;
        }
    }

    /// <summary>
    /// Pick filter that admits elements by runtime type.
    /// </summary>
    internal class TypeSelectionFilter : ISelectionFilter
    {
        private readonly Type type;
        public TypeSelectionFilter(Type type)
        {
            this.type = type;
        }

        public bool AllowElement(Element element)
        {
            // IsInstanceOfType also accepts subclasses, so typeof(Element) admits every element,
            // while a null element is rejected.
            return type.IsInstanceOfType(element);
        }

        public bool AllowReference(Reference reference, XYZ xyz)
        {
            // References are never filtered, so only the element test limits the pick.
            return true;
        }
    }
}
