/*
 * Provides Revit UI helpers: the current process's main window handle, and a list of elements
 * whose given parameter has a value (or, with invert, lacks one). GetSelectionByParameterHasValue
 * looks only at non-type elements in the active view, treating negative ids as built-in parameters
 * and other ids as a parameter element matched by name.
 * GetSelectionByParameterHasValueIncludingTypeParams searches the whole document and also checks
 * element types, adding the family instances of each matching family type. Only the first method
 * runs inside a monitored block that records its arguments and timing and logs exceptions. Both
 * methods catch exceptions and return the list as it stands.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;
using Autodesk.Revit.UI;
using Autodesk.Revit.DB;
using Galritra.Logging;

namespace Galritra.ClientTools.Revit.UI.Provider
{
    public class DefaultRevitUIProvider : IRevitUIProvider
    {
        /// <summary>
        /// Monitoring context supplied at construction; it wraps the constructor and
        /// GetSelectionByParameterHasValue in monitored blocks.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        public DefaultRevitUIProvider(IMonitoredExecutionContext monitoredExecutionContext)
        {
            using (monitoredExecutionContext.MonitorConstructor<DefaultRevitUIProvider>())
            {
                this.monitoredExecutionContext = monitoredExecutionContext;
            }
        }
        /// <summary>
        /// Both overloads ignore the application argument and return the current process's main
        /// window handle, so they give the same result.
        /// </summary>
        public virtual IntPtr GetMainWindowHandle(UIControlledApplication uiApplication)
        {
            return Process.GetCurrentProcess().MainWindowHandle;
        }

        public virtual IntPtr GetMainWindowHandle(UIApplication uiApplication)
        {
            return Process.GetCurrentProcess().MainWindowHandle;
        }

        public virtual IList<Element> GetSelectionByParameterHasValue(UIDocument uiDocument, int parameterId,
            bool invert)
        {
            // The block records the three arguments and timing and is disposed when the method
            // returns, including from the catch path.
            using (var executionBlock = monitoredExecutionContext.MonitorMethod<DefaultRevitUIProvider>("GetSelectionByParameterHasValue")
                .WithParameter("uiDocument", uiDocument)
                .WithParameter("parameterId", parameterId)
                .WithParameter("invert", invert)
                .WithTiming())
            {
                var result = new List<Element>();
                try
                {
                    var par = uiDocument.Document.GetElement(new ElementId(parameterId));
                    // A non-negative id with no matching element returns the empty list. A
                    // negative id continues even when par is null, because it is read as a
                    // built-in parameter below.
                    if (uiDocument == null || par == null && parameterId >= 0) return result;
                    // Starts from every non-type element in the active view; the filters below
                    // narrow this list.
                    result = new FilteredElementCollector(uiDocument.Document, uiDocument.ActiveView.Id)
                        .WhereElementIsNotElementType()
                        .ToElements().ToList();
                    // A negative id is cast to BuiltInParameter. A non-negative id is matched
                    // through LookupParameter by the parameter element's name, so any parameter
                    // with that name counts. In both cases an element needs the parameter, and
                    // invert picks value absent over value present.
                    if (parameterId < 0)
                    {
                        if (invert)
                            result = result.Where(item => item.get_Parameter((BuiltInParameter)parameterId) != null &&
                                                          !item.get_Parameter((BuiltInParameter)parameterId).HasValue)
                                .ToList();
                        else
                            result = result.Where(item => item.get_Parameter((BuiltInParameter)parameterId) != null &&
                                                          (item.get_Parameter((BuiltInParameter)parameterId)
                                                              .HasValue)).ToList();
                    }
                    else if (invert)
                        result = result.Where(e => e.LookupParameter(par.Name) != null &&
                                                  !e.LookupParameter(par.Name).HasValue).ToList();
                    else
                        result = result.Where(e => e.LookupParameter(par.Name) != null &&
                                                  e.LookupParameter(par.Name).HasValue).ToList();
                    return result;
                }
                catch (Exception ex)
                {
                    // If filtering throws after the collector step, result still holds the
                    // unfiltered view elements, and that list is returned.
                    executionBlock.LogException(ex);
                    return result;
                }
            }
        }

        public virtual IList<Element> GetSelectionByParameterHasValueIncludingTypeParams(UIDocument uiDocument,
            int parameterId, bool invert)
        {
            var finalelem = new List<Element>();
            try
            {
                var par = uiDocument.Document.GetElement(new ElementId(parameterId));
                // Negative ids return empty here, so built-in parameters are not handled by this
                // variant.
                if (uiDocument == null || parameterId < 0 || par == null) return finalelem;
                // Coarse pass on the parameter not equalling an empty string, negated when invert
                // is true. The LookupParameter checks below then keep only elements that have the
                // named parameter and whose HasValue agrees with invert.
                var filter = new ElementParameterFilter(
                    ParameterFilterRuleFactory.CreateNotEqualsRule(par.Id, string.Empty, false), invert);
                // Unlike the view-limited method, this searches every non-type element in the
                // document.
                finalelem = new FilteredElementCollector(uiDocument.Document)
                    .WhereElementIsNotElementType()
                    .WherePasses(filter)
                    .ToElements().ToList();
                if (invert)
                        finalelem = finalelem.Where(e => e.LookupParameter(par.Name) != null &&
                                                         !e.LookupParameter(par.Name).HasValue)
                            .ToList();
                else
                    finalelem = finalelem.Where(e => e.LookupParameter(par.Name) != null &&
                                                     e.LookupParameter(par.Name).HasValue).ToList();
                var finalelemTypeParams = new List<Element>();
                // The same filter is applied to element types, so a value stored on a type can
                // bring in that type's instances.
                finalelemTypeParams = new FilteredElementCollector(uiDocument.Document)
                    .WhereElementIsElementType()
                    .WherePasses(filter)
                    .ToElements().ToList();
                if (invert)
                        finalelemTypeParams = finalelemTypeParams.Where(e =>
                                                             e.LookupParameter(par.Name) != null &&
                                                             !e.LookupParameter(par.Name).HasValue)
                            .ToList();
                else
                    finalelemTypeParams = finalelemTypeParams.Where(e =>
                                                         e.LookupParameter(par.Name) != null &&
                                                         e.LookupParameter(par.Name).HasValue)
                        .ToList();
                // Only FamilySymbol types contribute. Each adds every FamilyInstance of that type
                // in its document, with no check for whether the instance is already in finalelem.
                foreach (var type in finalelemTypeParams.ToList())
                if (type is FamilySymbol familySymbol)
                {
                    var typeId = familySymbol.Id;
                    var instances = new FilteredElementCollector(familySymbol.Document)
                        .OfClass(typeof(FamilyInstance))
                        .Where(e => e.GetTypeId().Equals(typeId)).ToList();
                        finalelem.AddRange(instances);
                }
                return finalelem;
            }
            catch (Exception e)
            {
                e.ToString();
                // On any exception, returns finalelem as built so far.
                return finalelem;
            }
        }
    }
}
