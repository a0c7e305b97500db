// Stand-in for the Revit API: materials with the pattern colours and ids of both API generations.
using System.Linq;

namespace Autodesk.Revit.DB
{
    public partial class Material : Element
    {
        internal Color color = new Color(127, 127, 127);
        internal int transparency, shininess, smoothness;
        internal Color surfaceForegroundPatternColor = new Color(0, 0, 0), surfaceBackgroundPatternColor = new Color(255, 255, 255);
        internal Color cutForegroundPatternColor = new Color(0, 0, 0), cutBackgroundPatternColor = new Color(255, 255, 255);
        internal ElementId surfaceForegroundPatternId = ElementId.InvalidElementId, surfaceBackgroundPatternId = ElementId.InvalidElementId;
        internal ElementId cutForegroundPatternId = ElementId.InvalidElementId, cutBackgroundPatternId = ElementId.InvalidElementId;
        internal string materialClass = string.Empty, materialCategory = string.Empty;

        internal Material() { categoryId = new ElementId(BuiltInCategory.OST_Materials); }

        public static ElementId Create(Document document, string name)
        {
            document.EnsureModifiable();
            if (document.ElementsOf<Material>().Any(m => m.Name == name)) throw new Exceptions.ArgumentException("The material name is already in use.", nameof(name));
            return document.AddElement(new Material { name = name }).Id;
        }

        /// <summary>
        /// No check for a name already in use, unlike Create above and unlike Revit, which throws
        /// an ArgumentException for a duplicate name.
        /// </summary>
        public Material Duplicate(string name)
        {
            document.EnsureModifiable();
            Material copy = Internal.DocumentSerializer.CloneElement(this);
            copy.name = name;
            return document.AddElement(copy);
        }

        private void Set(System.Action write) { document?.EnsureModifiable(); write(); }

        public Color Color { get => color; set => Set(() => color = value); }
        /// <summary>
        /// Any integer is stored here, while Revit accepts transparency only from 0 to 100 and
        /// throws outside that range.
        /// </summary>
        public int Transparency { get => transparency; set => Set(() => transparency = value); }
        public int Shininess { get => shininess; set => Set(() => shininess = value); }
        public int Smoothness { get => smoothness; set => Set(() => smoothness = value); }
        public string MaterialClass { get => materialClass; set => Set(() => materialClass = value); }
        public string MaterialCategory { get => materialCategory; set => Set(() => materialCategory = value); }

        // Older API: one pattern colour and id each for surface and cut (they are the foreground ones).
        public Color SurfacePatternColor { get => surfaceForegroundPatternColor; set => Set(() => surfaceForegroundPatternColor = value); }
        public Color CutPatternColor { get => cutForegroundPatternColor; set => Set(() => cutForegroundPatternColor = value); }
        public ElementId SurfacePatternId { get => surfaceForegroundPatternId; set => Set(() => surfaceForegroundPatternId = value); }
        public ElementId CutPatternId { get => cutForegroundPatternId; set => Set(() => cutForegroundPatternId = value); }

        public Color SurfaceForegroundPatternColor { get => surfaceForegroundPatternColor; set => Set(() => surfaceForegroundPatternColor = value); }
        public Color SurfaceBackgroundPatternColor { get => surfaceBackgroundPatternColor; set => Set(() => surfaceBackgroundPatternColor = value); }
        public Color CutForegroundPatternColor { get => cutForegroundPatternColor; set => Set(() => cutForegroundPatternColor = value); }
        public Color CutBackgroundPatternColor { get => cutBackgroundPatternColor; set => Set(() => cutBackgroundPatternColor = value); }
        public ElementId SurfaceForegroundPatternId { get => surfaceForegroundPatternId; set => Set(() => surfaceForegroundPatternId = value); }
        public ElementId SurfaceBackgroundPatternId { get => surfaceBackgroundPatternId; set => Set(() => surfaceBackgroundPatternId = value); }
        public ElementId CutForegroundPatternId { get => cutForegroundPatternId; set => Set(() => cutForegroundPatternId = value); }
        public ElementId CutBackgroundPatternId { get => cutBackgroundPatternId; set => Set(() => cutBackgroundPatternId = value); }
    }
}
