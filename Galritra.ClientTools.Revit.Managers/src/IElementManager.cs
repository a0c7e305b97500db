using Autodesk.Revit.DB;

using Galritra.ClientTools.Revit.Models;

using System;
using System.Collections;
using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Elements service
    /// </summary>
    public interface IElementManager
    {
        /// <summary>
        /// Connect to connector
        /// </summary>
        /// <param name="baseConnector">Base connector</param>
        /// <param name="targetConnector">Connector to be attached to</param>
        /// <param name="maxConnectorDistance"></param>
        /// <returns>True if successful. Otherwise, false.</returns>
        bool ConnectConnector(Connector baseConnector, Connector targetConnector, double maxConnectorDistance = 10.0);

        /// <summary>
        /// Connect to connector
        /// </summary>
        /// <param name="baseConnector">Base connector</param>
        /// <param name="targetConnector">Connector to be attached to</param>
        /// <param name="ignoreConnectorDirections"></param>
        /// <param name="ignoreDifferentSizes"></param>
        /// <param name="maxConnectorDistance"></param>
        /// <returns>True if successful. Otherwise, false.</returns>
        bool ConnectConnector(Connector baseConnector, Connector targetConnector, bool ignoreConnectorDirections, bool ignoreDifferentSizes, double maxConnectorDistance = 10.0);


        /// <summary>
        /// Connect to connector set
        /// </summary>
        /// <param name="baseElement">Base element</param>
        /// <param name="targetConnectors">Connector to be attached to</param>
        /// <returns>True if successful. Otherwise, false.</returns>
        bool ConnectConnectors(Element baseElement, ConnectorSet targetConnectors);

        /// <summary>
        /// Connect to connector set
        /// </summary>
        /// <param name="baseElement">Base element</param>
        /// <param name="targetConnectors">Connector to be attached to</param>
        /// <param name="ignoreConnectorDirections"></param>
        /// <param name="ignoreDifferentSizes"></param>
        /// <returns>True if successful. Otherwise, false.</returns>
        bool ConnectConnectors(Element baseElement, ConnectorSet targetConnectors, bool ignoreConnectorDirections, bool ignoreDifferentSizes);


        /// <summary>
        /// Connect two elements
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="targetElement"></param>
        /// <returns>True if successful. Otherwise, false.</returns>
        bool ConnectConnectors(Element baseElement, Element targetElement);


        /// <summary>
        /// DisconnectConnectedElement connector
        /// </summary>
        /// <param name="baseElement"></param>
        /// <returns>False if not connected. Otherwise, true.</returns>
        bool DisconnectConnectedElement(Element baseElement);
        
        /// <summary>
        /// Disconnect connector
        /// 
        /// Can be used to differentiate between end of pipes
        /// when connected to valves etc. The connector indicated
        /// is not disconnected but the one to the connected element
        /// instead.
        /// </summary>
        /// <param name="connector"></param>
        /// <returns>List of disconnected connectors</returns>
        List<Connector> DisconnectConnector(Connector connector);


        /// <summary>
        /// ForceConnectConnectors
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="targetConnectors"></param>
        /// <param name="maxDistance"></param>
        /// <param name="ignoreConnectorDirections"></param>
        /// <returns></returns>
        bool ForceConnectConnectors(Element baseElement, ConnectorSet targetConnectors, double maxDistance, bool ignoreConnectorDirections);


        /// <summary>
        /// Get the nearest connector of a connectorSet to a point
        /// </summary>
        /// <param name="connectorSet"></param>
        /// <param name="point"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestConnector(ConnectorSet connectorSet, XYZ point);

        /// <summary>
        /// Get the nearest connector of a element to the outermost point of
        /// all points of a pointList
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="pointList"></param>
        /// <returns></returns>
        Connector GetClosestConnector(Element baseElement, List<XYZ> pointList);

        /// <summary>
        /// Get the nearest connector of a element to a point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestConnector(Element baseElement, XYZ point);


        /// <summary>
        /// Get the nearest connector of a element to a point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="allowCurveConnector">Allow connectors of CurveType</param>
        /// <returns>The Connector found</returns>
        Connector GetClosestConnector(Element baseElement, XYZ point, bool allowCurveConnector);
        /// <summary>
        /// Get the nearest connector of a element to a point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="minDistance">The distance of the connector</param>
        /// <returns>The Connector found</returns>
        Connector GetClosestConnector(Element baseElement, XYZ point, out double minDistance);


        /// <summary>
        /// Get the nearest connector of a element to a point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="activeView"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestConnector(Element baseElement, XYZ point, View activeView);

        /// <summary>
        /// Get the nearest connector of a element to a point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="activeView"></param>
        /// <param name="minDistance"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestConnector(Element baseElement, XYZ point, View activeView, out double minDistance);


        /// <summary>
        /// Get the nearest connector point of a connectorSet to a point
        /// </summary>
        /// <param name="connectorSet"></param>
        /// <param name="point"></param>
        /// <returns>The Connector Point found</returns>
        XYZ GetClosestConnectorPoint(ConnectorSet connectorSet, XYZ point);


        /// <summary>
        /// Get the two nearest connectors of two elements
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="targetElement"></param>
        /// <returns>The connectors found</returns>
        IList<Connector> GetClosestConnectors(Element baseElement, Element targetElement);


        /// <summary>
        /// Get the nearest connector of a element to a point of the specified domain
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="domain"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestDomainConnector(Element baseElement, XYZ point, Domain domain);

        /// <summary>
        /// Get the nearest connector of a element to a point of the specified domain
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="domain"></param>
        /// <param name="minDistance"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestDomainConnector(Element baseElement, XYZ point, Domain domain, out double minDistance);


        /// <summary>
        /// Get the nearest unconnected connector of a element to a point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <returns>The Connector found</returns>
        Connector GetClosestUnconnectedConnector(Element baseElement, XYZ point);

        /// <summary>
        /// Get the connected connector of a given connector
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        Connector GetConnectedConnector(Connector connector);


        /// <summary>
        /// Get the first connected connectors of all connectors
        /// </summary>
        /// <param name="baseElement"></param>
        /// <returns></returns>
        ConnectorSet GetConnectedConnectors(Element baseElement);

        
        /// <summary>
        /// Get the to connector connected elements
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="allowCurveConnectors"></param>
        /// <returns></returns>
        IList<Element> GetConnectedElements(Connector connector, bool allowCurveConnectors = true);


        /// <summary>
        /// Get the connected elements
        /// </summary>
        /// <param name="baseElement"></param>
        /// <returns></returns>
        ElementSet GetConnectedElements(Element baseElement);


        /// <summary>
        /// Get connected elements from element connectors
        /// </summary>
        /// <param name="baseElement"></param>
        /// <returns></returns>
        Dictionary<Connector, Element> GetConnectedElementsByConnector(Element baseElement);

        /// <summary>
        /// Collect the connected elements recursively
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="foundElements"></param>
        /// <param name="allowedMEPSystemClassifications"></param>
        void GetConnectedElementsRecursive(Element baseElement, Dictionary<int, Element> foundElements, string allowedMEPSystemClassifications);

        /// <summary>
        /// Collects connected elements recursively into foundElements keyed by int, which lets the
        /// walk skip elements it has already reached; only elements whose category is in
        /// allowedCategories are followed.
        /// </summary>
        void GetConnectedElementsRecursiveByCategory(Element baseElement, Dictionary<int, Element> foundElements, IList<int> allowedCategories);


        /// <summary>
        /// Get the connected MEPCurve of a connector
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="fittingsInBetween"></param>
        /// <returns></returns>
        MEPCurve GetConnectedMepCurve(Connector connector, out List<Element> fittingsInBetween);
        
        /// <summary>
        /// Get the connected MEPCurve of a connector
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="fittingsInBetween"></param>
        /// <param name="noCheckDirection">If true ignore the connected connector's direction</param>
        /// <returns></returns>
        MEPCurve GetConnectedMepCurve(Connector connector, out List<Element> fittingsInBetween, bool noCheckDirection);

        /// <summary>
        /// Fills the caller's fittingsInBetween list with the fittings passed on the way and
        /// returns the pipes reached through the element's connectors.
        /// </summary>
        List<Element> GetConnectedPipes(Element baseElement, List<Element> fittingsInBetween);

        /// <summary>
        /// ElementSet variant of the pipe lookup; fittingsInBetween is an out parameter here, so
        /// the set is created by the implementation rather than passed in by the caller.
        /// </summary>
        ElementSet GetConnectedPipes(Element baseElement, out ElementSet fittingsInBetween);


        /// <summary>
        /// Get the connector of an element at a certain point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <returns>The Connector found</returns>
        Connector GetConnectorAtPoint(Element baseElement, XYZ point);

        /// <summary>
        /// Get the connector of an element at a certain point within a specific margin
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="margin"></param>
        /// <returns>The Connector found</returns>
        Connector GetConnectorAtPoint(Element baseElement, XYZ point, double margin);

        /// <summary>
        /// Get the connector of an element at a certain point with a specific edge and direction within a specific margin
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="direction"></param>
        /// <param name="margin"></param>
        /// <returns>The Connector found</returns>
        Connector GetConnectorAtPointWithDirection(Element baseElement, XYZ point, XYZ direction, double margin);


        /// <summary>
        /// Get all ConnectorElements in the document
        /// </summary>
        /// <param name="document"></param>
        /// <returns></returns>
        List<ConnectorElement> GetConnectorElements(Document document);


        /// <summary>
        /// Get the ConnectorManager of an element
        /// </summary>
        /// <param name="element"></param>
        /// <returns>The Connectors found</returns>
        ConnectorManager GetConnectorManager(Element element);


        /// <summary>
        /// Get the connectors of an element
        /// </summary>
        /// <param name="element"></param>
        /// <returns>The Connectors found</returns>
        ConnectorSet GetConnectors(Element element);

        /// <summary>
        /// Get the connectors (of an element) specifying if only unused connectors should be fetched
        /// </summary>
        /// <param name="element"></param>
        /// <param name="unusedOnly"></param>
        /// <param name="allowElectrical"></param>
        /// <returns>The Connectors found</returns>
        ConnectorSet GetConnectors(Element element, bool unusedOnly, bool allowElectrical = true);


        /// <summary>
        /// Get the connectors from an element of a domain
        /// </summary>
        /// <param name="element"></param>
        /// <param name="domain"></param>
        /// <param name="allowedMEPSystemClassifications"></param>
        /// <param name="unused"></param>
        /// <param name="allowElectrical"></param>
        List<Connector> GetConnectorsFromDomain(Element element, Domain domain, string allowedMEPSystemClassifications, bool unused, bool allowElectrical = true);

        /// <summary>
        /// Get the connectors (of an element) as a list, specifying if only unused connectors should be fetched
        /// </summary>
        /// <param name="element"></param>
        /// <param name="unused"></param>
        /// <param name="allowElectrical"></param>
        /// <returns>The Connectors found</returns>
        List<Connector> GetConnectorsList(Element element, bool unused, bool allowElectrical = true);

        /// <summary>
        /// The connectors of an element not connected to a connector.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="baseConnector"></param>
        /// <param name="allowElectrical"></param>
        /// <returns></returns>
        IList<Connector> GetElementConnectorsNotConnectedTo(Element element, Connector baseConnector, bool allowElectrical);


        /// <summary>
        /// Get the first connected element
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        Element GetFirstConnectedElement(Connector connector);

        
        /// <summary>
        /// Get the first connector of an element
        /// </summary>
        /// <param name="element"></param>
        /// <returns>The Connectors found</returns>
        Connector GetFirstConnector(Element element, bool allowCurveConnector = true);


        /// <summary>
        /// Get the furthest connector of a connectorSet to a point
        /// </summary>
        /// <param name="connectorSet"></param>
        /// <param name="point"></param>
        /// <returns>The Connector found</returns>
        Connector GetFurthestConnector(ConnectorSet connectorSet, XYZ point);

        /// <summary>
        /// Get the furthest connector point of a connectorSet to a point
        /// </summary>
        /// <param name="connectorSet"></param>
        /// <param name="point"></param>
        /// <returns>The Connector Point found</returns>
        XYZ GetFurthestConnectorPoint(ConnectorSet connectorSet, XYZ point);


        /// <summary>
        /// Determine if an element has an open connector
        /// </summary>
        /// <param name="element"></param>
        /// <returns>True if a free connector is found. Otherwise, false.</returns>
        bool HasOpenConnector(Element element);

        /// <summary>
        /// Determine if a connector is valid
        /// </summary>
        /// <param name="connector"></param>
        /// <returns></returns>
        bool IsValid(Connector connector);

        /// <summary>
        /// Get the levels within the document ordered by elevation
        /// </summary>
        /// <param name="document">Target document</param>
        /// <returns></returns>
        SortedList GetDocumentLevels(Document document);

        /// <summary>
        /// Get the highest level for the given elevation (in feet)
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="elevation"></param>
        /// <returns></returns>
        ElementId GetLevelIdForElevation(Document doc, double elevation);

        /// <summary>
        /// Get the highest level for the given elevation (in feet)
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="elevation"></param>
        /// <returns></returns>
        Level GetLevelForElevation(Document doc, double elevation);


        /// <summary>
        /// Resolves the level for an elevation in feet from an already sorted level list, such as
        /// one returned by GetDocumentLevels, so the document does not have to be queried again for
        /// every lookup.
        /// </summary>
        Level GetLevelForElevation(SortedList sortedList, double elevation);


        /// <summary>
        /// Get a level specified by the specified name or null if not found
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="levelName"></param>
        /// <returns></returns>
        Level GetLevel(Document doc, string levelName);

        /// <summary>
        /// Get the level of an element or null if not found
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        Level GetElementLevel(Document doc, Element element);

        /// <summary>
        /// Get the levels and reference planes of a document
        /// </summary>
        /// <param name="document"></param>
        /// <param name="addNone"></param>
        /// <returns></returns>
        Dictionary<string, int> GetLevelsAndReferencePlanes(Document document, bool addNone);

        /// <summary>
        /// Get a symbol from a family by its symbol name or null if not found
        /// </summary>
        /// <param name="family"></param>
        /// <param name="symbolName"></param>
        /// <returns></returns>
        [Obsolete("GetSymbolFromFamily is removed from IElementManager. Please use the `GetSymbolFromFamily` method in IFamilyManager.")]
        FamilySymbol GetSymbolFromFamily(Family family, string symbolName);

        /// <summary>
        /// Get a refPlane by name (name property or parameter)
        /// </summary>
        /// <param name="name"></param>
        /// <param name="doc"></param>
        /// <returns></returns>
        ReferencePlane GetRefPlaneByName(string name, Document doc);


        /// <summary>
        /// Get the reference planes of a document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        List<ReferencePlane> GetRefPlanes(Document doc);

        /// <summary>
        /// Get the origin of a family instance
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        XYZ GetElementOrigin(Element element);


        /// <summary>
        /// Move and rotate an element in X, Y and Z
        /// </summary>
        /// <param name="element"></param>
        /// <param name="move"></param>
        /// <param name="rotations"></param>
        void TransformElement(Element element, XYZ move, double[] rotations);


        /// <summary>
        /// Move and rotate elements in X, Y and Z
        /// </summary>
        /// <param name="document"></param>
        /// <param name="elements"></param>
        /// <param name="move"></param>
        /// <param name="rotations"></param>
        /// <param name="rotationOrigin"></param>
        void TransformElements(Document document, ICollection<ElementId> elements, XYZ move, double[] rotations, XYZ rotationOrigin);


        /// <summary>
        /// Get the transform of an element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        Transform GetTransform(Element element);

        /// <summary>
        /// Connects connectors of the listed elements that lie within maxDistance of each other;
        /// the direction and size checks can be relaxed, and the caller supplies the transaction
        /// the changes run in.
        /// </summary>
        bool ConnectNearConnectors(IList<Element> elementList, bool ignoreDifferentDirection, bool ignoreDifferentSize, double maxDistance, Transaction transaction);


        /// <summary>
        /// Finds the planar face of the element at the given point in the active view;
        /// elementTransform returns the transform needed to map that face's geometry into model
        /// coordinates.
        /// </summary>
        PlanarFace GetElementFaceAtPoint(View activeView, Element element, XYZ point, out Transform elementTransform);

        /// <summary>
        /// Get or create a material by its definition
        /// </summary>
        /// <param name="document"></param>
        /// <param name="materialDefinition"></param>
        /// <returns></returns>
        Material GetOrCreateMaterial(Document document, MaterialDefinition materialDefinition);


        /// <summary>
        /// Get a material by its name
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="name"></param>
        /// <returns></returns>
        Material GetMaterialByName(Document doc, string name);


        /// <summary>
        /// Get the levels of a document
        /// </summary>
        /// <param name="doc"></param>
        /// <returns></returns>
        List<Level> GetLevels(Document doc);


        /// <summary>
        /// Material colour and pattern accessors are split into surface and cut, and into
        /// foreground and background, so each of the four slots is read or written separately.
        /// </summary>
        void SetMaterialSurfaceForegroundColor(Material material, Color color);

        void SetMaterialSurfaceBackgroundColor(Material material, Color color);

        void SetMaterialCutForegroundPatternColor(Material material, Color color);

        void SetMaterialCutBackgroundPatternColor(Material material, Color color);


        /// <summary>
        /// The pattern setters take an ElementId that identifies the fill pattern for the matching
        /// surface or cut slot.
        /// </summary>
        void SetMaterialSurfaceForegroundPatternId(Material material, ElementId elementId);

        void SetMaterialSurfaceBackgroundPatternId(Material material, ElementId elementId);

        void SetMaterialCutForegroundPatternId(Material material, ElementId elementId);

        void SetMaterialCutBackgroundPatternId(Material material, ElementId elementId);


        /// <summary>
        /// The colour getters mirror the setters above, one for each slot.
        /// </summary>
        Color GetMaterialSurfaceForegroundColor(Material material);

        Color GetMaterialSurfaceBackgroundColor(Material material);

        Color GetMaterialCutForegroundPatternColor(Material material);

        Color GetMaterialCutBackgroundPatternColor(Material material);

        /// <summary>
        /// Creates a text note whose type is looked up by textTypeName, with the text oriented in
        /// the view by position, xDirection and normal.
        /// </summary>
        TextNote AddTextNoteByName(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, string textTypeName, TextAlignFlags textAlignFlags);

        /// <summary>
        /// Overload that takes the text note type directly and sets an explicit note width; the
        /// overload below leaves the width out.
        /// </summary>
        TextNote AddTextNoteByType(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, TextNoteType textNoteType, double textNoteWidth, TextAlignFlags textAlignFlags);

        TextNote AddTextNoteByType(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, TextNoteType textNoteType, TextAlignFlags textAlignFlags);


        /// <summary>
        /// Looks up a text note type by name, font and height; createNonExisting decides whether a
        /// missing type is created or not.
        /// </summary>
        TextNoteType GetOrCreateTextNoteType(Document document, string typeName, string fontName, double textHeight, bool createNonExisting);

        /// <summary>
        /// Same lookup as above, with the text colour passed as an int as well.
        /// </summary>
        TextNoteType GetTextNoteType(Document document, string typeName, string fontName, double textHeight, int textColor, bool createNonExisting);

        /// <summary>
        /// Looks up a text note type by name only, without creating one.
        /// </summary>
        TextNoteType GetTextNoteTypeByName(Document document, string textTypeName);
    }
}
