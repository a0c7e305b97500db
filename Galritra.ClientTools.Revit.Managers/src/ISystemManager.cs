using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;

using Galritra.ClientTools.Revit.Models;
using System.Collections.Generic;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// Service for creating MEP curve types, pipes, ducts, cable trays and wires; Initialize binds
    /// the document these calls work on.
    /// </summary>
    public interface ISystemManager
    {
        /// <summary>
        /// Get a Cable Tray Type by a given name or create a new one
        /// </summary>
        /// <param name="cableTrayTypeName"></param>
        /// <param name="isWithFitting"></param>
        /// <param name="cableTrayShape"></param>
        /// <param name="mepSizes"></param>
        /// <param name="routingRuleItems"></param>
        /// <returns>The CableTrayType found or created</returns>
        MEPCurveType GetOrCreateCableTrayType(string cableTrayTypeName, bool isWithFitting, CableTrayShape cableTrayShape, IList<MEPSize> mepSizes, IList<RoutingRuleItem> routingRuleItems);


        /// <summary>
        /// Get a Conduit Type by a given name or create a new one
        /// </summary>
        /// <param name="conduitTypeName"></param>
        /// <param name="isWithFitting"></param>
        /// <param name="standardName"></param>
        /// <param name="conduitSizes"></param>
        /// <param name="routingRuleItems"></param>
        /// <returns>The ConduitType found or created</returns>
        MEPCurveType GetOrCreateConduitType(string conduitTypeName, bool isWithFitting, string standardName, IList<ConduitSize> conduitSizes, IList<RoutingRuleItem> routingRuleItems);


        /// <summary>
        /// Get a Duct Type by a given name or create a new one
        /// </summary>
        /// <param name="ductTypeName"></param>
        /// <param name="isFlex"></param>
        /// <param name="ductShape"></param>
        /// <param name="mepSizes"></param>
        /// <param name="routingRuleItems"></param>
        /// <returns>The DuctType found or created</returns>
        MEPCurveType GetOrCreateDuctType(string ductTypeName, bool isFlex, DuctShape ductShape, IList<MEPSize> mepSizes, IList<RoutingRuleItem> routingRuleItems);


        /// <summary>
        /// Get a Pipe Type by a given name or create a new one
        /// </summary>
        /// <param name="pipeTypeName"></param>
        /// <param name="isFlex"></param>
        /// <param name="materialName"></param>
        /// <param name="mepSizes"></param>
        /// <param name="routingRuleItems"></param>
        /// <returns>The PipeType found or created</returns>
        MEPCurveType GetOrCreatePipeType(string pipeTypeName, bool isFlex, string materialName, IList<MEPSize> mepSizes, IList<RoutingRuleItem> routingRuleItems);


        /// <summary>
        /// Get the electrical systems of an MEP model
        /// </summary>
        /// <param name="mepModel"></param>
        /// <returns></returns>
        /// <remarks><see cref="ConnectorManager.ElectricalSystems"/> created a copy of the electrical systems - check the reference <see href="https://adndevblog.typepad.com/aec/2013/11/acquiring-electrical-system-elements.html"/>https://adndevblog.typepad.com/aec/2013/11/acquiring-electrical-system-elements.html</remarks>
        IList<ElectricalSystem> GetElectricalSystems(MEPModel mepModel);


        /// <summary>
        /// Create a pipe placeholder and creates a pipe
        /// </summary>
        /// <param name="pipeTypeId"></param>
        /// <param name="systemTypeId"></param>
        /// <param name="levelId"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns>The pipe created</returns>
        Pipe CreatePipe(ElementId pipeTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint);


        /// <summary>
        /// Create a flex pipe
        /// </summary>
        /// <param name="pipeTypeId"></param>
        /// <param name="systemTypeId"></param>
        /// <param name="levelId"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns>The flex pipe created</returns>
        FlexPipe CreateFlexPipe(ElementId pipeTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint);


        /// <summary>
        /// Create a pipe placeholder
        /// </summary>
        /// <param name="pipeTypeId"></param>
        /// <param name="systemTypeId"></param>
        /// <param name="levelId"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        Pipe CreatePipePlaceHolder(ElementId pipeTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint);


        /// <summary>
        /// Create a cable tray
        /// </summary>
        /// <param name="cableTrayTypeId"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <param name="levelId"></param>
        /// <returns>The cable tray created</returns>
        CableTray CreateCableTray(ElementId cableTrayTypeId, XYZ startPoint, XYZ endPoint, ElementId levelId);


        /// <summary>
        /// Create a duct placeholder
        /// </summary>
        /// <param name="ductTypeId"></param>
        /// <param name="systemTypeId"></param>
        /// <param name="levelId"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns></returns>
        Duct CreateDuctPlaceHolder(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint);


        /// <summary>
        /// Create a duct and creates a placeholder
        /// </summary>
        /// <param name="ductTypeId"></param>
        /// <param name="systemTypeId"></param>
        /// <param name="levelId"></param>
        /// <param name="startPoint"></param>
        /// <param name="endPoint"></param>
        /// <returns>The duct created</returns>
        Duct CreateDuct(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, XYZ startPoint, XYZ endPoint);


        /// <summary>
        /// Create a flex duct
        /// </summary>
        /// <param name="ductTypeId"></param>
        /// <param name="systemTypeId"></param>
        /// <param name="levelId"></param>
        /// <param name="pointList"></param>
        /// <returns>The flex duct created</returns>
        FlexDuct CreateFlexDuct(ElementId ductTypeId, ElementId systemTypeId, ElementId levelId, IList<XYZ> pointList);


        /// <summary>
        /// Create a wire
        /// </summary>
        /// <param name="curve"></param>
        /// <param name="view"></param>
        /// <param name="startConnector"></param>
        /// <param name="endConnector"></param>
        /// <param name="wireType"></param>
        /// <param name="wiringType"></param>
        /// <returns>The wire created</returns>
        Wire CreateWire(Curve curve, View view, Connector startConnector, Connector endConnector, WireType wireType, WiringType wiringType);


        /// <summary>
        /// Must be called before the other members so that they have a document to create types and
        /// elements in.
        /// </summary>
        void Initialize(Document document);
    }
}
