// Stand-in for the Revit API: text notes and their types, and shared parameter elements, as the managers
// call them.
using System;
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class TextNoteType : ElementType
    {
        internal TextNoteType() { categoryId = new ElementId(BuiltInCategory.OST_TextNotes); }
    }

    public partial class TextNoteOptions
    {
        public TextNoteOptions() { }
        public TextNoteOptions(ElementId typeId) { TypeId = typeId; }
        public ElementId TypeId { get; set; } = ElementId.InvalidElementId;
        public HorizontalTextAlignment HorizontalAlignment { get; set; } = HorizontalTextAlignment.Left;
        public VerticalTextAlignment VerticalAlignment { get; set; } = VerticalTextAlignment.Top;
        public double Rotation { get; set; }
        public bool KeepRotatedTextReadable { get; set; }
    }

    /// <summary>A text placed in a view at a point, of a text type, with an optional wrap width.</summary>
    public partial class TextNote : Element
    {
        internal string text = string.Empty;
        internal XYZ coord = XYZ.Zero;
        internal double width;
        internal ElementId ownerViewId = ElementId.InvalidElementId;
        internal HorizontalTextAlignment horizontalAlignment;
        internal VerticalTextAlignment verticalAlignment;
        internal double rotation;

        internal TextNote() { categoryId = new ElementId(BuiltInCategory.OST_TextNotes); }

        public string Text { get => text; set { document?.EnsureModifiable(); text = value ?? string.Empty; } }
        public XYZ Coord => coord;
        public double Width => width;
        public ElementId OwnerViewId => ownerViewId;
        public HorizontalTextAlignment HorizontalAlignment => horizontalAlignment;
        public VerticalTextAlignment VerticalAlignment => verticalAlignment;
        public TextNoteType TextNoteType => document?.GetElement(typeId) as TextNoteType;

        public static TextNote Create(Document document, ElementId viewId, XYZ position, string text, TextNoteOptions options) =>
            Create(document, viewId, position, 0, text, options);

        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, ElementId typeId) =>
            Create(document, viewId, position, width, text, new TextNoteOptions(typeId));

        public static TextNote Create(Document document, ElementId viewId, XYZ position, double width, string text, TextNoteOptions options)
        {
            document.EnsureModifiable();
            if (!(document.GetElement(viewId) is View)) throw new Exceptions.ArgumentException("The id is not a view.", nameof(viewId));
            if (!(document.GetElement(options?.TypeId) is TextNoteType)) throw new Exceptions.ArgumentException("The options name no text type.", nameof(options));
            // The note keeps the options' alignments and rotation but not KeepRotatedTextReadable,
            // which Revit uses to keep rotated text readable.
            var note = new TextNote
            {
                text = text ?? string.Empty, coord = position, width = width, ownerViewId = viewId, typeId = options.TypeId,
                horizontalAlignment = options.HorizontalAlignment, verticalAlignment = options.VerticalAlignment, rotation = options.Rotation
            };
            note.location = new LocationPoint(position);
            return document.AddElement(note);
        }
    }
}

namespace Autodesk.Revit.DB
{
    /// <summary>The element of a shared parameter in a document.</summary>
    public partial class SharedParameterElement : ParameterElement
    {
        internal Guid guid;
        internal SharedParameterElement() { }
        public Guid GuidValue => guid;
    }

    public partial class ParameterElement : Element
    {
        internal ParameterElement() { }
    }
}
