namespace Galritra.ClientTools.Revit.Models
{
    /// <summary>
    /// The category of a part: the service categories of the content catalogue (parsed by name from the
    /// content's metadata) and the routing-rule groups used when routing preferences are built.
    /// </summary>
    public enum PartCategory
    {
        GenericModel,
        CableCarrierFitting,
        CableCarrierSegment,
        ConduitSegment,
        DuctFitting,
        DuctSegment,
        Duct,
        PipeSegment,
        FabricationHanger,
        FabricationPipeline,
        FabricationConduit,
        Cable,
        Conduit,
        CableTray,
        FabricationDuct,
        STRAIGHT,
        RISER,
        OFFSET,
        UNIVERSAL,
        ROUTING_LINK,
        CORNER_TRANSITION,
        FACE_TRANSITION,
        ELBOW,
        TEE,
        CROSS,
        TRANSITION,
        UNION,
        CAP,
        MULTI_SHAPE_TRANSITION,
        FLEX_PIPE,
        FLEX_DUCT,
        JUNCTION,
        TRANSITION_FLEX_PIPE,
    }
}
