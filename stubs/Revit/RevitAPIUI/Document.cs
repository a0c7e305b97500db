// Stand-in for the host's UI API (Autodesk.Revit.UI, .Selection): the UI side of an open document. It keeps the
// current selection, and it asks the user for picks (elements, points, instance placements) through plain
// WinForms dialogs, which a scripted run or a test answers by finding the open form. Cancelling a pick throws
// Autodesk.Revit.Exceptions.OperationCanceledException, as the host does.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Structure;
using Autodesk.Revit.UI.Selection;

namespace Autodesk.Revit.UI
{
    public class UIDocument
    {
        public UIDocument(Document document)
        {
            Document = document;
            Selection = new Autodesk.Revit.UI.Selection.Selection(this);
        }

        public Document Document { get; }

        public Autodesk.Revit.DB.View ActiveView => Document.ActiveView;

        public Autodesk.Revit.UI.Selection.Selection Selection { get; }

        /// <summary>The open views of this document: the stand-in shows one, the active view.</summary>
        public IList<UIView> GetOpenUIViews()
        {
            var views = new List<UIView>();
            if (ActiveView != null)
            {
                views.Add(new UIView(ActiveView.Id));
            }
            return views;
        }

        /// <summary>Brings the element into sight: without a drawing, the stand-in selects it.</summary>
        public void ShowElements(Element element)
        {
            Selection.SetElementIds(new List<ElementId> { element.Id });
        }

        /// <summary>
        /// Places instances of the symbol at points the user enters, one transaction each, until the user
        /// cancels; the cancel ends the session with OperationCanceledException.
        /// </summary>
        public void PromptForFamilyInstancePlacement(FamilySymbol familySymbol)
        {
            if (familySymbol == null)
            {
                throw new ArgumentNullException(nameof(familySymbol));
            }
            while (true)
            {
                var point = PickDialogs.PickPoint("Place " + familySymbol.Name);
                using (var transaction = new Transaction(Document, "Place " + familySymbol.Name))
                {
                    transaction.Start();
                    if (!familySymbol.IsActive)
                    {
                        familySymbol.Activate();
                    }
                    Document.Create.NewFamilyInstance(point, familySymbol, StructuralType.NonStructural);
                    transaction.Commit();
                }
            }
        }
    }

    public class UIView
    {
        internal UIView(ElementId viewId)
        {
            ViewId = viewId;
        }

        public ElementId ViewId { get; }

        /// <summary>Zooms the view to its content; the stand-in draws no view, so there is nothing to zoom.</summary>
        public void ZoomToFit()
        {
        }
    }
}

namespace Autodesk.Revit.UI.Selection
{
    public enum ObjectType
    {
        Nothing,
        Element,
        PointOnElement,
        Edge,
        Face,
        LinkedElement,
        Subelement
    }

    [Flags]
    public enum ObjectSnapTypes
    {
        None = 0,
        Endpoints = 1,
        Midpoints = 2,
        Nearest = 4,
        WorkPlaneGrid = 8,
        Intersections = 16,
        Centers = 32,
        Perpendicular = 64,
        Tangents = 128,
        Quadrants = 256,
        Points = 512,
        CodePoints = 1024
    }

    public interface ISelectionFilter
    {
        bool AllowElement(Element elem);

        bool AllowReference(Reference reference, XYZ position);
    }

    /// <summary>The selection of one UI document, and the picks that ask the user for elements or points.</summary>
    public class Selection
    {
        private readonly UIDocument uiDocument;
        private List<ElementId> elementIds = new List<ElementId>();

        internal Selection(UIDocument uiDocument)
        {
            this.uiDocument = uiDocument;
        }

        public ICollection<ElementId> GetElementIds()
        {
            return new List<ElementId>(elementIds);
        }

        public void SetElementIds(ICollection<ElementId> elementIds)
        {
            if (elementIds == null)
            {
                throw new ArgumentNullException(nameof(elementIds));
            }
            this.elementIds = elementIds.ToList();
        }

        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt)
        {
            return PickObjects(objectType, selectionFilter, statusPrompt, new List<Reference>());
        }

        /// <summary>
        /// Lets the user tick elements of the document that pass the filter; the preselected ones start ticked.
        /// Only whole elements can be picked here.
        /// </summary>
        public IList<Reference> PickObjects(ObjectType objectType, ISelectionFilter selectionFilter, string statusPrompt,
            IList<Reference> pPreSelected)
        {
            if (objectType != ObjectType.Element)
            {
                throw new ArgumentException("Only whole elements can be picked.", nameof(objectType));
            }
            var document = uiDocument.Document;
            // Unlike Revit, where the user clicks elements on screen in the active view, this stub
            // offers every non-type element of the document as a candidate, visible in the active
            // view or not.
            var candidates = new FilteredElementCollector(document).WhereElementIsNotElementType().ToElements()
                .Where(e => selectionFilter == null || selectionFilter.AllowElement(e)).ToList();
            var preselected = new HashSet<ElementId>((pPreSelected ?? new List<Reference>()).Select(r => r.ElementId));
            var picked = PickDialogs.PickElements(statusPrompt, candidates, preselected);
            return picked.Select(e => new Reference(e)).ToList();
        }

        public XYZ PickPoint(ObjectSnapTypes snapSettings, string statusPrompt)
        {
            // The snapSettings argument is ignored in this stub, while Revit uses it to choose
            // what the cursor snaps to. Here the user types X, Y and Z in feet instead.
            return PickDialogs.PickPoint(statusPrompt);
        }
    }

    /// <summary>The WinForms dialogs behind the picks; Cancel throws OperationCanceledException.</summary>
    internal static class PickDialogs
    {
        internal static IList<Element> PickElements(string prompt, IList<Element> candidates, ISet<ElementId> preselected)
        {
            using (var form = NewForm("Select elements", prompt))
            {
                var list = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true, Name = "elements" };
                foreach (var element in candidates)
                {
                    list.Items.Add(new ElementEntry(element), preselected.Contains(element.Id));
                }
                form.Controls.Add(list);
                list.BringToFront();
                if (form.ShowDialog() != DialogResult.OK)
                {
                    throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the selection.");
                }
                return list.CheckedItems.Cast<ElementEntry>().Select(entry => entry.Element).ToList();
            }
        }

        internal static XYZ PickPoint(string prompt)
        {
            using (var form = NewForm("Pick point", prompt))
            {
                var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2, RowCount = 3 };
                var boxes = new List<System.Windows.Forms.TextBox>();
                foreach (var axis in new[] { "X", "Y", "Z" })
                {
                    table.Controls.Add(new Label { Text = axis + " (ft)", AutoSize = true });
                    var box = new System.Windows.Forms.TextBox { Name = axis, Text = "0" };
                    boxes.Add(box);
                    table.Controls.Add(box);
                }
                form.Controls.Add(table);
                table.BringToFront();
                while (true)
                {
                    if (form.ShowDialog() != DialogResult.OK)
                    {
                        throw new Autodesk.Revit.Exceptions.OperationCanceledException("The user cancelled the pick.");
                    }
                    var values = boxes.Select(b => double.TryParse(b.Text, NumberStyles.Float, CultureInfo.InvariantCulture, out var v) ? (double?)v : null).ToList();
                    if (values.All(v => v.HasValue))
                    {
                        return new XYZ(values[0].Value, values[1].Value, values[2].Value);
                    }
                }
            }
        }

        private static Form NewForm(string title, string prompt)
        {
            var form = new Form
            {
                Text = title,
                StartPosition = FormStartPosition.CenterScreen,
                Width = 420,
                Height = 360,
                MinimizeBox = false,
                MaximizeBox = false,
                ShowInTaskbar = false
            };
            var ok = new System.Windows.Forms.Button { Text = "OK", DialogResult = DialogResult.OK, Name = "ok" };
            var cancel = new System.Windows.Forms.Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Name = "cancel" };
            var buttons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            buttons.Controls.Add(cancel);
            buttons.Controls.Add(ok);
            form.Controls.Add(buttons);
            form.Controls.Add(new Label { Text = prompt, Dock = DockStyle.Top, Height = 32, Name = "prompt" });
            form.AcceptButton = ok;
            form.CancelButton = cancel;
            return form;
        }

        private class ElementEntry
        {
            internal ElementEntry(Element element)
            {
                Element = element;
            }

            internal Element Element { get; }

            public override string ToString()
            {
                return $"{Element.Id}: {Element.Name} ({Element.Category?.Name})";
            }
        }
    }
}
