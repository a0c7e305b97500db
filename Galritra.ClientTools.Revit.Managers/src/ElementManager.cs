using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Revit;
using Autodesk.Revit.DB;
using Autodesk.Revit.DB.Electrical;
using Autodesk.Revit.DB.Mechanical;
using Autodesk.Revit.DB.Plumbing;
using Autodesk.Revit.Exceptions;
using Galritra.ClientTools.Revit.Extensions;
using Galritra.ClientTools.Revit.Models;
using Galritra.ClientTools.Revit.Provider;
using Galritra.Logging;
using Material = Autodesk.Revit.DB.Material;
using Transform = Autodesk.Revit.DB.Transform;
using WallType = Autodesk.Revit.DB.WallType;

namespace Galritra.ClientTools.Revit.Managers
{
    /// <summary>
    /// ElementManager class
    /// </summary>
    internal class ElementManager : IElementManager
    {
        /// <summary>
        /// Supplies the monitoring scope that ConnectNearConnectors opens around its whole body,
        /// passing the call's arguments and asking for timing; no other method here uses it.
        /// </summary>
        private readonly IMonitoredExecutionContext monitoredExecutionContext;

        /// <summary>
        /// Used to convert the fixed 10 unit distance in ConnectConnectors, to read the
        /// building-story flag of levels, and to read and write text note type parameters such as
        /// font, style flags, size and colour.
        /// </summary>
        private readonly IParameterManager parameterManager;
        /// <summary>
        /// Source of the shared point tolerance EqualPointF and of the geometry helpers Mm2F,
        /// IsParallelTo, IsCodirectionalTo, ClosestPointTo and IsZero that the connect, transform,
        /// lookup and text methods depend on.
        /// </summary>
        private readonly IUtilManager utilManager;
        /// <summary>
        /// Receives every material colour and fill-pattern read and write; the setters in this
        /// class only add null guards in front of it.
        /// </summary>
        private readonly IRevitProvider revitProvider;
        private readonly IRegistryManager registryManager;

        /// <summary>
        /// </summary>
        /// <param name="monitoredExecutionContext"></param>
        /// <param name="parameterManager"></param>
        /// <param name="utilManager"></param>
        /// <param name="registryManager"></param>
        /// <param name="revitProvider"></param>
        public ElementManager(IMonitoredExecutionContext monitoredExecutionContext,
            IParameterManager parameterManager,
            IUtilManager utilManager,
            IRegistryManager registryManager,
            IRevitProvider revitProvider)
        {
            // Stores the injected collaborators as given; no argument is checked for null here, so
            // a missing one only shows up when a method first uses it.
            this.monitoredExecutionContext = monitoredExecutionContext;
            this.parameterManager = parameterManager;
            this.utilManager = utilManager;
            this.registryManager = registryManager;
            this.revitProvider = revitProvider;
        }

        #region IElementManager Members

        /// <summary>
        ///   Connector is ok at all
        /// </summary>
        /// <param name="connector"> </param>
        /// <returns> </returns>
        public bool IsValid([CanBeNull] Connector connector)
        {
            // Starts as false so that any exception thrown below, including the
            // NullReferenceException raised when connector is null, falls through the empty catch
            // and reports the connector as not valid.
            var valid = false;
            try
            {
                // Only End, Curve and MasterSurface connectors pass; Reference and Undefined fail,
                // and so does every other connector type not named in the third clause.
                valid = connector.ConnectorType != ConnectorType.Reference &&
                                  connector.ConnectorType != ConnectorType.Undefined &&
                                  (connector.ConnectorType == ConnectorType.End ||
                                   connector.ConnectorType == ConnectorType.Curve ||
                                   connector.ConnectorType == ConnectorType.MasterSurface);
            }
// ReSharper disable once EmptyGeneralCatchClause
            catch
            {
            }
            return valid;
        }

        /// <summary>
        /// </summary>
        /// <param name="element"> </param>
        /// <returns> </returns>
        public ConnectorSet GetConnectors([CanBeNull] Element element)
        {
            // Uses all connectors rather than only unused ones, and keeps electrical connectors
            // through the default value of allowElectrical.
            return GetConnectors(element, false);
        }

        /// <summary>
        ///   Get a ConnectorSet for a Element
        /// </summary>
        /// <param name="element"> </param>
        /// <param name="allowElectrical"> </param>
        /// <param name="unusedOnly"> </param>
        /// <returns> </returns>
        public ConnectorSet GetConnectors([CanBeNull] Element element, bool unusedOnly, bool allowElectrical = true)
        {
            // A null element yields null, while an element with no ConnectorManager yields an
            // empty set; callers that only test for null therefore loop over an empty set in the
            // second case and find nothing.
            ConnectorSet connectors = null;
            if (element == null)
            {
                return connectors;
            }

            connectors = new ConnectorSet();
            // The manager comes from GetConnectorManager, so only fabrication parts, family
            // instances with an MEP model, MEP curves and wires can contribute connectors.
            var manager = GetConnectorManager(element);
            if (manager == null)
            {
                return connectors;
            }

            // UnusedConnectors restricts the result to connectors with no connection, as
            // HasOpenConnector and GetClosestUnconnectedConnector request; otherwise every
            // connector of the manager is considered.
            var managerConnectors = unusedOnly
                ? manager.UnusedConnectors
                : manager.Connectors;

            foreach (Connector c in managerConnectors)
            {
                // Each connector must pass IsValid and, when allowElectrical is false, must lie
                // outside the electrical domain; a device with one piping and one electrical
                // connector yields only the piping one with allowElectrical false and both with
                // true.
                if (IsValid(c))
                {
                    if (c.Domain != Domain.DomainElectrical || allowElectrical)
                    {
                        connectors.Insert(c);
                    }
                }
            }
            return connectors;
        }

        /// <summary>
        /// Get all valid connectors of an element
        /// </summary>
        /// <param name="element"> </param>
        /// <param name="baseConnector"> </param>
        /// <param name="allowElectrical"> </param>
        /// <returns> </returns>
        public IList<Connector> GetElementConnectorsNotConnectedTo([CanBeNull] Element element, Connector baseConnector, bool allowElectrical)
        {
            // Returns an empty list, never null, even when element is null or has no connectors.
            IList<Connector> connectors = new List<Connector>();
            var set = GetConnectors(element, false, allowElectrical);
            if (set == null)
            {
                return connectors;
            }

            foreach (Connector c in set)
            {
                // IsValid has already been applied by GetConnectors; a connector is kept only if
                // IsConnectedTo reports no link with baseConnector.
                if (IsValid(c) && !c.IsConnectedTo(baseConnector))
                {
                    connectors.Add(c);
                }
            }
            return connectors;
        }

        /// <summary>
        /// </summary>
        /// <param name="connector"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Connector GetConnectedConnector(Connector connector)
        {
            // ReSharper disable once RedundantAssignment
            Connector found = null;
            // A null or unconnected connector returns null without reading any references.
            if (connector == null || !connector.IsConnected)
            {
                return found;
            }

            // Takes the first valid reference owned by a different element, so a reference back to
            // the connector's own owner is passed over and the result is the connector on the
            // neighbouring element.
            foreach (Connector c in connector.AllRefs)
            {
                if (IsValid(c))
                {
                    if (c.Owner.Id != connector.Owner.Id)
                    {
                        found = c;
                        break;
                    }
                }
            }
            return found;
        }

        /// <summary>
        /// Get first valid connector of an element and return null if there is none
        /// </summary>
        /// <param name="element"></param>
        /// <param name="allowCurveConnector"></param>
        /// <returns></returns>
        [CanBeNull]
        public Connector GetFirstConnector(Element element, bool allowCurveConnector = true)
        {
            // Returns the first connector in the set's enumeration order, or null when the element
            // has none.
            Connector connector = null;
            var set = GetConnectors(element);
            if (set == null)
            {
                return connector;
            }

            foreach (Connector c in set)
            {
                // With allowCurveConnector false, Curve-type connectors are skipped and the first
                // End or MasterSurface connector wins; if the element only has Curve connectors
                // the result is null.
                if (!allowCurveConnector && c.ConnectorType == ConnectorType.Curve)
                {
                    continue;
                }

                connector = c;
                break;
            }

            return connector;
        }

        /// <summary>
        /// Try to connect any connector in base element to any connector in target element
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="targetElement"></param>
        /// <returns>True if there was a connection</returns>
        public bool ConnectConnectors(Element baseElement, Element targetElement)
        {
            // Joins open connectors of the two elements pairwise, using all valid connectors of
            // each including electrical ones; the result is true once any pair has been joined.
            var connected = false;
            var baseConnectors = GetConnectors(baseElement);
            var targetConnectors = GetConnectors(targetElement);
            if (baseConnectors == null || targetConnectors == null)
            {
                return connected;
            }

            foreach (Connector bc in baseConnectors)
            {
                // Base connectors that already have a connection are left alone and never
                // reconnected.
                if (bc.IsConnected)
                {
                    continue;
                }

                foreach (Connector tc in targetConnectors)
                {
                    if (tc.IsConnected)
                    {
                        continue;
                    }

                    // Round, rectangular and oval profiles only meet their own shape; a round pipe
                    // end never joins a rectangular duct end here.
                    if (!bc.Shape.Equals(tc.Shape))
                    {
                        continue;
                    }

                    // The origins must coincide within the shared tolerance EqualPointF; this
                    // overload does not accept any larger gap.
                    if (bc.Origin.DistanceTo(tc.Origin) >= utilManager.EqualPointF)
                    {
                        continue;
                    }

                    // Opposite-facing connectors have BasisZ vectors that cancel: (0,0,1) plus
                    // (0,0,-1) has length 0 and passes, while two connectors both facing (0,0,1)
                    // sum to length 2 and are skipped.
                    if ((bc.CoordinateSystem.BasisZ + tc.CoordinateSystem.BasisZ).GetLength() >= utilManager.EqualPointF)
                    {
                        continue;
                    }

                    // Domains must be equal unless either side is DomainUndefined, which matches
                    // any domain.
                    if (!bc.Domain.Equals(tc.Domain) && bc.Domain != Domain.DomainUndefined && tc.Domain != Domain.DomainUndefined)
                    {
                        continue;
                    }

                    bc.ConnectTo(tc);
                    connected = true;
                }
            }

            return connected;
        }

        /// <summary>
        /// Connect all connectors which are open on <paramref name="baseElement"/> with the closed connectors of <paramref name="targetConnectors"/>
        /// </summary>
        /// <param name="baseElement">Connectors from this element will be connected with <paramref name="targetConnectors"/></param>
        /// <param name="targetConnectors">This connectors will be connected with the connectors of <paramref name="baseElement"/></param>
        /// <returns><c>true</c> if something was connected; otherwise <c>false</c></returns>
        public bool ConnectConnectors(Element baseElement, ConnectorSet targetConnectors)
        {
            // Runs the checked overload with both the facing-direction and the size checks active.
            return ConnectConnectors(baseElement, targetConnectors, false, false);
        }

        /// <summary>
        /// Connect all connectors which are open on <paramref name="baseElement"/> with the closed connectors of <paramref name="targetConnectors"/>
        /// </summary>
        /// <param name="baseElement">Connectors from this element will be connected with <paramref name="targetConnectors"/></param>
        /// <param name="targetConnectors">This connectors will be connected with the connectors of <paramref name="baseElement"/></param>
        /// <param name="ignoreConnectorDirections"></param>
        /// <param name="ignoreDifferentSizes"></param>
        /// <returns><c>true</c> if something was connected; otherwise <c>false</c></returns>
        public bool ConnectConnectors(Element baseElement, ConnectorSet targetConnectors, bool ignoreConnectorDirections, bool ignoreDifferentSizes)
        {
            var connected = false;
            var baseConnectors = GetConnectors(baseElement);
            // A null element, a null target set or an empty target set returns false before any
            // base connector is read.
            if (baseConnectors == null || targetConnectors == null || targetConnectors.Size.Equals(0))
            {
                return connected;
            }

            foreach (Connector bc in baseConnectors)
            {
                if (bc.IsConnected)
                {
                    continue;
                }

                foreach (Connector tc in targetConnectors)
                {
                    // The origin distance is used twice: a target that is already connected is
                    // still accepted when it sits exactly on the base origin (distance exactly 0),
                    // and the same value is then held against the distance limit.
                    var distance = bc.Origin.DistanceTo(tc.Origin);
                    if (tc.IsConnected && !distance.Equals(0))
                    {
                        continue;
                    }

                    // Shapes must be equal, so the size comparison below always compares like
                    // profiles.
                    if (!bc.Shape.Equals(tc.Shape))
                    {
                        continue;
                    }

                    // The limit is the value 10 in the millimetre display unit, converted by
                    // parameterManager.ConvertToAPI; no argument of this overload changes it, and
                    // a distance equal to the limit is rejected.
                    if (parameterManager.ConvertToAPI(10, GalritraDisplayUnitType.DUT_MILLIMETERS) <= distance)
                    {
                        continue;
                    }

                    var direction = bc.CoordinateSystem.BasisZ + tc.CoordinateSystem.BasisZ;
                    // With ignoreConnectorDirections the facing test is dropped, so connectors
                    // pointing the same way may be joined; otherwise the summed BasisZ vectors
                    // must be shorter than EqualPointF.
                    if (!ignoreConnectorDirections && direction.GetLength() >= utilManager.EqualPointF)
                    {
                        continue;
                    }

                    // As in the element overload, differing domains only block the join when
                    // neither side is DomainUndefined.
                    if (!bc.Domain.Equals(tc.Domain) && bc.Domain != Domain.DomainUndefined && tc.Domain != Domain.DomainUndefined)
                    {
                        continue;
                    }

                    // Size comparison: round profiles compare radii, other valid profiles compare
                    // width and height, and Invalid profiles never count as similar.
                    var similar = false;
                    if (bc.Shape == ConnectorProfileType.Round)
                    {
                        similar = Math.Abs(bc.Radius - tc.Radius) < utilManager.EqualPointF;
                    }
                    else if (bc.Shape != ConnectorProfileType.Invalid)
                    {
                        // When the X axes are not parallel the profile is taken as turned a
                        // quarter, so width is compared with height: a 200 by 100 end and a 100 by
                        // 200 end with perpendicular X axes still count as similar.
                        if (utilManager.IsParallelTo(bc.CoordinateSystem.BasisX, tc.CoordinateSystem.BasisX))
                        {
                            similar = Math.Abs(bc.Width - tc.Width) < utilManager.EqualPointF && Math.Abs(bc.Height - tc.Height) < utilManager.EqualPointF;
                        }
                        else
                        {
                            similar = Math.Abs(bc.Height - tc.Width) < utilManager.EqualPointF && Math.Abs(bc.Width - tc.Height) < utilManager.EqualPointF;
                        }
                    }

                    // A size mismatch rejects the pair unless ignoreDifferentSizes is set, which
                    // also lets Invalid-profile connectors join.
                    if (!similar && !ignoreDifferentSizes)
                    {
                        continue;
                    }

                    bc.ConnectTo(tc);
                    connected = true;
                    // Each base connector joins at most one target; the loop then moves on to the
                    // next base connector.
                    break;
                }
            }

            return connected;
        }

        /// <summary>
        /// True if element has an open connector
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public bool HasOpenConnector(Element element)
        {
            // Looks only at unused, non-electrical connectors, so electrical connectors never make
            // this return true; a null element or one without a manager returns false.
            var found = false;
            var set = GetConnectors(element, true, false);
            if (set == null)
            {
                return found;
            }

            foreach (Connector c in set)
            {
                // Stops at the first connector that reports no connection; with no such connector
                // the last value read, false, is returned.
                found = !c.IsConnected;
                if (found)
                {
                    break;
                }
            }

            return found;
        }

        /// <summary>
        /// Get a list of connectors of an element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="unused"></param>
        /// <param name="allowElectrical"></param>
        /// <returns></returns>
        public List<Connector> GetConnectorsList(Element element, bool unused, bool allowElectrical = true)
        {
            // Copies the filtered set into a List, giving an empty list instead of null for a null
            // element.
            var connectorList = new List<Connector>();

            var connectorSet = GetConnectors(element, unused, allowElectrical);
            if (connectorSet == null)
            {
                return connectorList;
            }

            foreach (Connector connector in connectorSet)
            {
                connectorList.Add(connector);
            }

            return connectorList;
        }

        /// <summary>
        /// Get a list of connectors of an element
        /// </summary>
        /// <param name="element"></param>
        /// <param name="domain"></param>
        /// <param name="allowedMEPSystemClassifications"></param>
        /// <param name="unused"></param>
        /// <param name="allowElectrical"></param>
        /// <returns></returns>
        public List<Connector> GetConnectorsFromDomain(Element element, Domain domain, string allowedMEPSystemClassifications, bool unused, bool allowElectrical = true)
        {
            var connectorList = new List<Connector>();

            // Uses GetConnectors with the same unused and electrical filters, then narrows the
            // result by exact domain and system classification.
            var connectorSet = GetConnectors(element, unused, allowElectrical);
            if (connectorSet == null)
            {
                return connectorList;
            }

            foreach (Connector connector in connectorSet)
            {
                if (connector.Domain != domain)
                {
                    continue;
                }

                // The classification is the name of the connector's system type enum for
                // electrical, HVAC and piping connectors; connectors of other domains keep an
                // empty string.
                var allowedSystemClassification = string.Empty;
                switch (connector.Domain)
                {
                    case Domain.DomainElectrical:
                        allowedSystemClassification = connector.ElectricalSystemType.ToString();
                        break;
                    case Domain.DomainHvac:
                        allowedSystemClassification = connector.DuctSystemType.ToString();
                        break;
                    case Domain.DomainPiping:
                        allowedSystemClassification = connector.PipeSystemType.ToString();
                        break;
                }

                // The allowed list is one string searched with Contains, so any text containing
                // the name passes: allowed "SupplyAir,ReturnAir" keeps a SupplyAir duct connector.
                // An empty classification is contained in every string and always passes, and a
                // null or empty allowed string turns the filter off.
                if (!string.IsNullOrEmpty(allowedMEPSystemClassifications) && !allowedMEPSystemClassifications.Contains(allowedSystemClassification))
                {
                    continue;
                }

                connectorList.Add(connector);
            }

            return connectorList;
        }

        /// <summary>
        /// Connects the nearest connectors of the given elements
        /// </summary>
        /// <param name="baseConnector">Element to which the nearest connector should be connected</param>
        /// <param name="targetConnector">Source element from which the nearest connector should be connected to the base element</param>
        /// <returns></returns>
        public bool ConnectConnector(Connector baseConnector, Connector targetConnector, double maxConnectorDistance = 10.0d)
        {
            // Delegates with the facing and size checks active and the given distance, 10 by
            // default, which the full overload passes through utilManager.Mm2F.
            return ConnectConnector(baseConnector, targetConnector, false, false, maxConnectorDistance);
        }

        /// <summary>
        /// Connect source element near connectors to base element near connectors
        /// </summary>
        /// <param name="baseConnector"></param>
        /// <param name="targetConnector"></param>
        /// <param name="ignoreConnectorDirections"></param>
        /// <param name="ignoreDifferentSizes"></param>
        /// <param name="maxConnectorDistance"></param>
        /// <returns></returns>
        public bool ConnectConnector(Connector baseConnector, Connector targetConnector, bool ignoreConnectorDirections, bool ignoreDifferentSizes, double maxConnectorDistance = 10.0d)
        {
            // Each check returns false as soon as it fails, so nothing in the model changes unless
            // every test passes.
            var connected = false;
            // An already connected base connector is never reconnected.
            if (baseConnector.IsConnected)
            {
                return connected;
            }

            // Connectors whose owners are no longer valid objects are rejected before any geometry
            // is read; IsValid on the target is evaluated before its Owner, so a null target
            // returns false here instead of throwing.
            if (!baseConnector.Owner.IsValidObject || !IsValid(targetConnector) || !targetConnector.Owner.IsValidObject)
            {
                return connected;
            }

            // Repeats the validity test so the base connector must also be End, Curve or
            // MasterSurface; further down both sides are held to the stricter End-only rule.
            if (!IsValid(baseConnector) || !IsValid(targetConnector))
            {
                return connected;
            }

            var distance = baseConnector.Origin.DistanceTo(targetConnector.Origin);
            // A target that already has a connection is accepted only when it lies exactly on the
            // base origin.
            if (targetConnector.IsConnected && !distance.Equals(0))
            {
                return connected;
            }

            // Differing profile shapes end the attempt before the size comparison.
            if (!baseConnector.Shape.Equals(targetConnector.Shape))
            {
                return connected;
            }

            try
            {
                // maxConnectorDistance goes through utilManager.Mm2F before being compared with
                // the origin distance; a distance equal to the limit does not connect.
                var maxDistance = utilManager.Mm2F(maxConnectorDistance);

                if (distance < maxDistance)
                {
                    var direction = baseConnector.CoordinateSystem.BasisZ + targetConnector.CoordinateSystem.BasisZ;
                    // The facing test here uses a fixed tolerance of 0.1 on the length of the
                    // summed BasisZ vectors rather than EqualPointF; two connectors one degree off
                    // exactly opposite sum to about 0.017 and still pass.
                    if (ignoreConnectorDirections || direction.GetLength() < 0.1)
                    {
                        // A domain mismatch ends the attempt unless either side is
                        // DomainUndefined.
                        if (!baseConnector.Domain.Equals(targetConnector.Domain) &&
                            baseConnector.Domain != Domain.DomainUndefined &&
                            targetConnector.Domain != Domain.DomainUndefined)
                        {
                            return connected;
                        }

                        // Sizes are compared as in ConnectConnectors: radius for round profiles,
                        // width and height for other valid profiles, crossed when the X axes are
                        // not parallel.
                        var similar = false;
                        if (baseConnector.Shape == ConnectorProfileType.Round)
                        {
                            similar = Math.Abs(baseConnector.Radius - targetConnector.Radius) < utilManager.EqualPointF;
                        }
                        else if (baseConnector.Shape != ConnectorProfileType.Invalid)
                        {
                            if (utilManager.IsParallelTo(baseConnector.CoordinateSystem.BasisX, targetConnector.CoordinateSystem.BasisX))
                            {
                                similar = Math.Abs(baseConnector.Width - targetConnector.Width) < utilManager.EqualPointF && Math.Abs(baseConnector.Height - targetConnector.Height) < utilManager.EqualPointF;
                            }
                            else
                            {
                                similar = Math.Abs(baseConnector.Height - targetConnector.Width) < utilManager.EqualPointF && Math.Abs(baseConnector.Width - targetConnector.Height) < utilManager.EqualPointF;
                            }
                        }

                        // Both connectors must be End type here, even though IsValid also admits
                        // Curve and MasterSurface; a size mismatch is tolerated only with
                        // ignoreDifferentSizes.
                        if ((!similar && !ignoreDifferentSizes) ||
                            baseConnector.ConnectorType != ConnectorType.End ||
                            targetConnector.ConnectorType != ConnectorType.End)
                        {
                            return connected;
                        }

                        baseConnector.ConnectTo(targetConnector);
                        connected = true;
                    }
                }
            }
            catch (Exception e)
            {
                // Writes the error to the console first; the try block only covers the distance,
                // direction, domain, size and ConnectTo steps, not the checks above it.
                Console.WriteLine(@"Error in ConnectConnector: " + e);
                // The exception is rethrown as it is, so callers can catch it by its type.
                throw;
            }

            return connected;
        }

        /// <summary>
        ///   Set all connectors of the base element to the closest connector on the target
        ///   do nothing if the target element doesn't has a connector on the base element
        ///   connector system, shape or size are the same
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="targetConnectors"> </param>
        /// <param name="maxDistance"> </param>
        /// <param name="ignoreConnectorDirections"> </param>
        /// <returns> True if there was a connection </returns>
        public bool ForceConnectConnectors([CanBeNull] Element baseElement, [CanBeNull] ConnectorSet targetConnectors, double maxDistance, bool ignoreConnectorDirections)
        {
            var connected = false;
            // For every open base connector the nearest qualifying target within maxDistance is
            // chosen and joined; unlike ConnectConnectors there is no size check, so mismatched
            // sizes of the same shape may be joined.
            var baseConnectors = GetConnectors(baseElement);
            if (baseConnectors == null)
            {
                return connected;
            }

            foreach (Connector bc in baseConnectors)
            {
                if (bc.IsConnected)
                {
                    continue;
                }

                Connector found = null;
                // The search radius is reset for each base connector and then shrinks to each
                // accepted distance, so the last accepted target is the closest: with a start
                // radius of 5 and candidates at 3 and then 1, the radius becomes 3, then 1, and
                // the candidate at 1 wins.
                var searchRadius = utilManager.Mm2F(maxDistance);
                foreach (Connector tc in targetConnectors)
                {
                    // Target connectors are passed in as a set, so IsValid is applied here rather
                    // than by GetConnectors.
                    if (!IsValid(tc))
                    {
                        continue;
                    }

                    var distance = bc.Origin.DistanceTo(tc.Origin);
                    // As in the other connect methods, a connected target is accepted only when it
                    // lies exactly on the base origin.
                    if (tc.IsConnected && !distance.Equals(0))
                    {
                        continue;
                    }

                    if (!bc.Shape.Equals(tc.Shape))
                    {
                        continue;
                    }

                    // Candidates at or beyond the current radius are skipped, so when two
                    // candidates lie at the same distance the earlier one is kept.
                    if (searchRadius <= distance)
                    {
                        continue;
                    }

                    var direction = bc.CoordinateSystem.BasisZ + tc.CoordinateSystem.BasisZ;
                    // The facing test can be switched off by ignoreConnectorDirections; otherwise
                    // the summed BasisZ vectors must be shorter than EqualPointF.
                    if (!ignoreConnectorDirections && direction.GetLength() >= utilManager.EqualPointF)
                    {
                        continue;
                    }

                    if (!bc.Domain.Equals(tc.Domain) && bc.Domain != Domain.DomainUndefined && tc.Domain != Domain.DomainUndefined)
                    {
                        continue;
                    }

                    searchRadius = distance;
                    found = tc;
                }

                if (found == null)
                {
                    continue;
                }

                // When the chosen target belongs to an MEPCurve its connector origin is set to the
                // base origin before joining, so the curve end is moved onto the base connector;
                // targets on other elements are joined where they are.
                if (found.Owner is MEPCurve)
                {
                    found.Origin = bc.Origin;
                }
                bc.ConnectTo(found);
                connected = true;
            }

            return connected;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="targetElement"> </param>
        /// <returns> </returns>
        public IList<Connector> GetClosestConnectors(Element baseElement, Element targetElement)
        {
            IList<Connector> closestConnectors = new List<Connector>();

            // The seed point is the origin of the first target connector in set order, or (0,0,0)
            // when the target set is empty.
            var point = new XYZ();

            var set = GetConnectors(targetElement);
            foreach (Connector c in set)
            {
                point = c.Origin;
                break;
            }

            // Three alternating nearest searches refine the pair. With base ends at x=0 and x=10
            // and target ends at x=30 (first in set order) and x=12, the seed is 30, the nearest
            // base end is 10, the nearest target end to that is 12, and the nearest base end to 12
            // is again 10.
            var baseConnector = GetClosestConnector(baseElement, point);
            if (baseConnector == null)
            {
                return closestConnectors;
            }

            var targetConnector = GetClosestConnector(targetElement, baseConnector.Origin);
            if (targetConnector == null)
            {
                return closestConnectors;
            }

            baseConnector = GetClosestConnector(baseElement, targetConnector.Origin);
            // The list holds the base connector first and the target connector second, or is empty
            // when either search finds no connector.
            closestConnectors.Add(baseConnector);
            closestConnectors.Add(targetConnector);

            return closestConnectors;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="pointList"> </param>
        /// <returns> </returns>
        public Connector GetClosestConnector(Element baseElement, List<XYZ> pointList)
        {
            // Every point is tested against every connector and the single pair with the overall
            // smallest distance decides the result; only the connector is returned, and an empty
            // point list or set gives null.
            Connector closestConnector = null;

            var closestDistance = double.MaxValue;

            var set = GetConnectors(baseElement);
            foreach (var point in pointList)
            {
                foreach (Connector c in set)
                {
                    var distance = c.Origin.DistanceTo(point);
                    // Only a strictly smaller distance replaces the current best, so ties keep the
                    // connector found first.
                    if (distance >= closestDistance)
                    {
                        continue;
                    }

                    closestConnector = c;
                    closestDistance = distance;
                }
            }
            return closestConnector;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        public Connector GetClosestConnector(Element baseElement, XYZ point)
        {
            // The distance produced by the out overload is discarded.
            double minDistance = Double.MaxValue;
            return GetClosestConnector(baseElement, point, out minDistance);
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <param name="domain"> </param>
        /// <returns> </returns>
        public Connector GetClosestDomainConnector(Element baseElement, XYZ point, Domain domain)
        {
            double minDistance = Double.MaxValue;
            // Delegates to the out overload and discards the distance it computes.
            return GetClosestDomainConnector(baseElement, point, domain, out minDistance);
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <param name="minDistance"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Connector GetClosestConnector(Element baseElement, XYZ point, out double minDistance)
        {
            // minDistance comes back as double.MaxValue when no connector is found; ties keep the
            // first connector in set order because only a strictly smaller distance replaces the
            // current one.
            Connector found = null;
            minDistance = Double.MaxValue;
            var set = GetConnectors(baseElement);
            foreach (Connector c in set)
            {
                var distance = c.Origin.DistanceTo(point);
                if (distance >= minDistance)
                {
                    continue;
                }

                found = c;
                minDistance = distance;
            }
            return found;
        }

        /// <summary>
        /// Get the closest connector with given domain to a given point
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="domain"></param>
        /// <param name="minDistance">The calculated minimal distance</param>
        /// <returns> </returns>
        [CanBeNull]
        public Connector GetClosestDomainConnector(Element baseElement, XYZ point, Domain domain, out double minDistance)
        {
            // Same nearest search limited to one domain; minDistance stays double.MaxValue when
            // the element has no connector in that domain.
            Connector found = null;
            minDistance = Double.MaxValue;
            var set = GetConnectors(baseElement);
            foreach (Connector c in set)
            {
                if (c.Domain != domain)
                {
                    continue;
                }

                var distance = c.Origin.DistanceTo(point);
                if (distance >= minDistance)
                {
                    continue;
                }

                found = c;
                minDistance = distance;
            }
            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <param name="allowCurveConnector"></param>
        /// <returns> </returns>
        public Connector GetClosestConnector(Element baseElement, XYZ point, bool allowCurveConnector)
        {
            // A null element gives a null set and therefore a null result; Curve-type connectors
            // are skipped when allowCurveConnector is false, and ties keep the first connector.
            Connector closestConnector = null;

            var minDistance = double.MaxValue;

            var set = GetConnectors(baseElement);
            if (set == null)
            {
                return closestConnector;
            }

            foreach (Connector c in set)
            {
                if (c.ConnectorType == ConnectorType.Curve && !allowCurveConnector)
                {
                    continue;
                }

                var distance = c.Origin.DistanceTo(point);
                if (distance >= minDistance)
                {
                    continue;
                }

                closestConnector = c;
                minDistance = distance;
            }

            return closestConnector;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <param name="activeView"></param>
        /// <returns> </returns>
        public Connector GetClosestConnector(Element baseElement, XYZ point, View activeView)
        {
            // Without a view the plain 3D distance search is used.
            if (activeView == null)
            {
                return GetClosestConnector(baseElement, point);
            }

            var minDistance = double.MaxValue;
            return GetClosestConnector(baseElement, point, activeView, out minDistance);
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <param name="activeView"> </param>
        /// <param name="minDistance"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Connector GetClosestConnector(Element baseElement, XYZ point, View activeView, out double minDistance)
        {
            // minDistance is set before the null-view branch so it is assigned on every path,
            // including the delegated one.
            minDistance = Double.MaxValue;
            if (activeView == null)
            {
                return GetClosestConnector(baseElement, point, out minDistance);
            }

            Connector found = null;
            var set = GetConnectors(baseElement);
            if (set == null)
            {
                return found;
            }

            // The reference axis is BasisZ for 3D views and the reversed view direction for every
            // other view type.
            var vector = XYZ.BasisZ;
            if (activeView.ViewType != ViewType.ThreeD)
            {
                vector = activeView.ViewDirection.Negate();
            }

            // The picked point is passed through utilManager.ClosestPointTo with that axis to form
            // the reference origin.
            var origin = utilManager.ClosestPointTo(point, point, vector);

            foreach (Connector c in set)
            {
                // Each connector origin is passed through utilManager.ClosestPointTo with the
                // picked point and the reversed view direction, whatever the view type, and the
                // connector whose result lies nearest the reference origin wins; ties keep the
                // first.
                var distance = utilManager.ClosestPointTo(c.Origin, point, activeView.ViewDirection.Negate()).DistanceTo(origin);
                if (distance >= minDistance)
                {
                    continue;
                }

                found = c;
                minDistance = distance;
            }

            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        public Connector GetClosestUnconnectedConnector(Element baseElement, XYZ point)
        {
            Connector closestConnector = null;

            var minDistance = Double.MaxValue;

            // Only unused, non-electrical connectors are candidates, and the nearest by 3D
            // distance is returned, or null when none exists.
            var connectors = GetConnectors(baseElement, true, false);
            foreach (Connector c in connectors)
            {
                var distance = c.Origin.DistanceTo(point);
                if (distance >= minDistance)
                {
                    continue;
                }

                closestConnector = c;
                minDistance = distance;
            }

            return closestConnector;
        }

        /// <summary>
        /// </summary>
        /// <param name="connectorSet"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        public XYZ GetClosestConnectorPoint(ConnectorSet connectorSet, XYZ point)
        {
            // Falls back to the query point itself when the set is null or holds no valid
            // connector, so a point is always returned.
            XYZ found = point;
            var closestConnector = GetClosestConnector(connectorSet, point);
            if (closestConnector == null)
            {
                return found;
            }

            found = closestConnector.Origin;
            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="connectorSet"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        public XYZ GetFurthestConnectorPoint(ConnectorSet connectorSet, XYZ point)
        {
            // Also returns the query point when no connector qualifies, so callers cannot tell a
            // fallback from a connector lying on the point.
            XYZ found = point;
            var furthestConnector = GetFurthestConnector(connectorSet, point);
            if (furthestConnector == null)
            {
                return found;
            }

            found = furthestConnector.Origin;
            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="connectorSet"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        public Connector GetClosestConnector(ConnectorSet connectorSet, XYZ point)
        {
            // Works on a set rather than an element, so IsValid is applied here; a null set
            // returns null.
            Connector found = null;

            if (connectorSet == null)
            {
                return found;
            }

            var minDistance = Double.MaxValue;
            foreach (Connector c in connectorSet)
            {
                if (!IsValid(c))
                {
                    continue;
                }

                var distance = c.Origin.DistanceTo(point);
                if (distance >= minDistance)
                {
                    continue;
                }

                found = c;
                minDistance = distance;
            }

            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="connectorSet"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        public Connector GetFurthestConnector(ConnectorSet connectorSet, XYZ point)
        {
            Connector found = null;

            if (connectorSet == null)
            {
                return found;
            }

            // Starting at 0 means only connectors strictly away from the point qualify: if every
            // valid connector lies exactly on the point the result is null, and ties keep the
            // first connector.
            var maxDistance = 0.0d;
            foreach (Connector c in connectorSet)
            {
                if (!IsValid(c))
                {
                    continue;
                }

                var distance = c.Origin.DistanceTo(point);
                if (distance <= maxDistance)
                {
                    continue;
                }

                found = c;
                maxDistance = distance;
            }

            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Connector GetConnectorAtPoint(Element baseElement, XYZ point)
        {
            // Uses the shared tolerance EqualPointF as the match radius.
            return GetConnectorAtPoint(baseElement, point, utilManager.EqualPointF);
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="point"> </param>
        /// <param name="margin"> </param>
        /// <returns> </returns>
        public Connector GetConnectorAtPoint(Element baseElement, XYZ point, double margin)
        {
            Connector found = null;

            var set = GetConnectors(baseElement);
            if (set == null)
            {
                return found;
            }

            foreach (Connector c in set)
            {
                // Returns the first connector in set order within the margin, not the nearest one;
                // the margin is exclusive, so a connector at exactly margin distance does not
                // match.
                if (c.Origin.DistanceTo(point) >= margin)
                {
                    continue;
                }

                found = c;
                break;
            }

            return found;
        }

        /// <summary>
        ///
        /// </summary>
        /// <param name="baseElement"></param>
        /// <param name="point"></param>
        /// <param name="direction"></param>
        /// <param name="margin"></param>
        /// <returns></returns>
        public Connector GetConnectorAtPointWithDirection(Element baseElement, XYZ point, XYZ direction, double margin)
        {
            Connector found = null;

            var set = GetConnectors(baseElement);
            if (set == null)
            {
                return found;
            }

            foreach (Connector c in set)
            {
                if (c.Origin.DistanceTo(point) >= margin)
                {
                    continue;
                }

                // The connector must face against direction: its BasisZ plus direction must be
                // near the zero vector within 0.001, so direction (0,0,1) matches a connector
                // facing (0,0,-1) and not one facing (0,0,1).
                if (!(c.CoordinateSystem.BasisZ + direction).IsAlmostEqualTo(XYZ.Zero, 0.001))
                {
                    continue;
                }

                found = c;
                break;
            }

            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <returns> </returns>
        public ConnectorSet GetConnectedConnectors(Element baseElement)
        {
            // Collects the connectors referenced by each connected connector of the element; only
            // references passing IsValid are added, and Contains keeps each one once.
            var set = new ConnectorSet();

            var allConnectors = GetConnectors(baseElement);
            if (allConnectors == null)
            {
                return set;
            }

            foreach (Connector c in allConnectors)
            {
                if (!c.IsConnected)
                {
                    continue;
                }

                foreach (Connector r in c.AllRefs)
                {
                    if (IsValid(r) && !set.Contains(r))
                    {
                        set.Insert(r);
                    }
                }
            }


            return set;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="foundElements"></param>
        /// <param name="allowedMEPSystemClassifications"></param>
        /// <returns> </returns>
        public void GetConnectedElementsRecursive(Element baseElement, Dictionary<int, Element> foundElements, string allowedMEPSystemClassifications)
        {
            // Depth-first walk that uses foundElements both as the visited set and as the output,
            // keyed by the id's integer value; elements other than FamilyInstance or MEPCurve are
            // neither recorded nor walked through, so the walk stops at them.
            if (!(baseElement is FamilyInstance) && !(baseElement is MEPCurve))
            {
                return;
            }

            // Recording the element before visiting its neighbours stops cycles, because a
            // neighbour already present is not entered again.
            if (!foundElements.ContainsKey(baseElement.Id.IntegerValue))
            {
                foundElements.Add(baseElement.Id.IntegerValue, baseElement);
            }

            var set = GetConnectors(baseElement);
            if (set == null)
            {
                return;
            }

            foreach (Connector c in set)
            {
                if (!c.IsConnected)
                {
                    continue;
                }

                // Same classification rule as GetConnectorsFromDomain: a connected connector whose
                // system type name is absent from the allowed string is not followed, while
                // connectors of other domains always pass.
                var allowedSystemClassification = string.Empty;
                switch (c.Domain)
                {
                    case Domain.DomainElectrical:
                        allowedSystemClassification = c.ElectricalSystemType.ToString();
                        break;
                    case Domain.DomainHvac:
                        allowedSystemClassification = c.DuctSystemType.ToString();
                        break;
                    case Domain.DomainPiping:
                        allowedSystemClassification = c.PipeSystemType.ToString();
                        break;
                }

                if (!string.IsNullOrEmpty(allowedMEPSystemClassifications) && !allowedMEPSystemClassifications.Contains(allowedSystemClassification))
                {
                    continue;
                }

                foreach (Connector r in c.AllRefs)
                {
                    // References owned by the same element are skipped, so the walk only moves to
                    // other elements.
                    if (!IsValid(r) || c.Owner.Id == r.Owner.Id)
                    {
                        continue;
                    }

                    var element = r.Owner;
                    if (!foundElements.ContainsKey(element.Id.IntegerValue))
                    {
                        GetConnectedElementsRecursive(element, foundElements, allowedMEPSystemClassifications);
                    }
                }
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="foundElements"></param>
        /// <param name="allowedCategories"></param>
        /// <returns> </returns>
        public void GetConnectedElementsRecursiveByCategory(Element baseElement, Dictionary<int, Element> foundElements, IList<int> allowedCategories)
        {
            if (!(baseElement is FamilyInstance) && !(baseElement is MEPCurve))
            {
                return;
            }

            // Elements without a category get category 0, which only passes when the allowed list
            // is null or empty.
            var category = baseElement.Category != null
                               ? baseElement.Category.Id.IntegerValue
                               : 0;
            // A null or empty allowedCategories admits every category; otherwise a base element
            // outside the list is neither recorded nor walked.
            if (allowedCategories == null || allowedCategories.Count.Equals(0) || allowedCategories.Contains(category))
            {
                if (!foundElements.ContainsKey(baseElement.Id.IntegerValue))
                {
                    foundElements.Add(baseElement.Id.IntegerValue, baseElement);
                }

                var set = GetConnectors(baseElement);
                if (set == null)
                {
                    return;
                }

                foreach (Connector c in set)
                {
                    if (!c.IsConnected)
                    {
                        continue;
                    }

                    foreach (Connector r in c.AllRefs)
                    {
                        if (!IsValid(r) || c.Owner.Id == r.Owner.Id)
                        {
                            continue;
                        }

                        var refCategory = r.Owner.Category != null
                                              ? r.Owner.Category.Id.IntegerValue
                                              : 0;

                        // Neighbours are tested before recursion, so a disallowed element ends
                        // that branch: a walk limited to two categories stops at the first
                        // neighbour of a third and does not reach elements beyond it.
                        if (allowedCategories != null && !allowedCategories.Count.Equals(0) && !allowedCategories.Contains(refCategory))
                        {
                            continue;
                        }

                        var element = r.Owner;
                        if (!foundElements.ContainsKey(element.Id.IntegerValue))
                        {
                            GetConnectedElementsRecursiveByCategory(element, foundElements, allowedCategories);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gets all connected elements of a element
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <returns> </returns>
        public ElementSet GetConnectedElements(Element baseElement)
        {
            // Direct neighbours only: each valid reference's owner is added once, and the base
            // element itself is never included.
            var set = new ElementSet();
            if (!(baseElement is FamilyInstance) && !(baseElement is MEPCurve))
            {
                return set;
            }

            var connectors = GetConnectors(baseElement);
            if (connectors == null)
            {
                return set;
            }

            foreach (Connector c in connectors)
            {
                if (!c.IsConnected)
                {
                    continue;
                }

                foreach (Connector r in c.AllRefs)
                {
                    if (!IsValid(r))
                    {
                        continue;
                    }

                    var neighbour = r.Owner;
                    if (!set.Contains(neighbour) && neighbour.Id != baseElement.Id)
                    {
                        set.Insert(neighbour);
                    }
                }
            }

            return set;
        }

        /// <summary>
        /// Gets all connected elements of a element and outputs connector that is connected to the element
        /// </summary>
        /// <param name="baseElement"></param>
        /// <returns></returns>
        public Dictionary<Connector, Element> GetConnectedElementsByConnector(Element baseElement)
        {
            // Maps each connected connector of the base element to the first foreign owner found
            // among its valid references; later neighbours on the same connector are dropped
            // because the key already exists.
            var dictionary = new Dictionary<Connector, Element>();
            if (!(baseElement is FamilyInstance) && !(baseElement is MEPCurve))
            {
                return dictionary;
            }

            var connectors = GetConnectors(baseElement);
            if (connectors == null)
            {
                return dictionary;
            }

            foreach (Connector c in connectors)
            {
                if (!c.IsConnected)
                {
                    continue;
                }

                foreach (Connector r in c.AllRefs)
                {
                    if (!IsValid(r))
                    {
                        continue;
                    }

                    var neighbour = r.Owner;
                    if (!dictionary.ContainsKey(c) && neighbour.Id != baseElement.Id)
                    {
                        dictionary.Add(c, neighbour);
                    }
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Get all connected elements to a connector
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="allowCurveConnectors"></param>
        /// <returns></returns>
        public IList<Element> GetConnectedElements(Connector connector, bool allowCurveConnectors = true)
        {
            // A null connector gives an empty list; neighbours come from valid references,
            // skipping the connector's own owner and duplicates, and skipping Curve-type
            // references when allowCurveConnectors is false.
            var elements = new List<Element>();
            if (connector == null)
            {
                return elements;
            }

            if (connector.IsConnected)
            {
                foreach (Connector r in connector.AllRefs)
                {
                    if (IsValid(r))
                    {
                        if (r.ConnectorType == ConnectorType.Curve && !allowCurveConnectors)
                        {
                            continue;
                        }

                        var neighbour = r.Owner;
                        if (!elements.Contains(neighbour) && neighbour.Id != connector.Owner.Id)
                        {
                            elements.Add(neighbour);
                        }
                    }
                }
            }

            return elements;
        }

        /// <summary>
        /// Gets connected pipe to connector
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="fittingsInBetween"></param>
        /// <returns></returns>
        public MEPCurve GetConnectedMepCurve(Connector connector, out List<Element> fittingsInBetween)
        {
            // Checks the direction of the found curve by default.
            return GetConnectedMepCurve(connector, out fittingsInBetween, false);
        }

        /// <summary>
        /// Gets connected pipe to connector
        /// </summary>
        /// <param name="connector"></param>
        /// <param name="fittingsInBetween"></param>
        /// <param name="noCheckDirection"></param>
        /// <returns></returns>
        public MEPCurve GetConnectedMepCurve(Connector connector, out List<Element> fittingsInBetween, bool noCheckDirection)
        {
            MEPCurve mepCurve = null;

            // fittingsInBetween is created before any early return, so it is never null; it
            // gathers the non-curve elements passed on every branch tried, not only on the branch
            // that led to the result.
            fittingsInBetween = new List<Element>();
            if (connector == null)
            {
                return mepCurve;
            }

            var elements = GetConnectedElements(connector);
            if (elements == null || elements.Count.Equals(0))
            {
                return mepCurve;
            }

            // The connector's facing axis, compared later with the found curve's start-to-end
            // vector.
            var vector = connector.CoordinateSystem.BasisZ;
            foreach (var element in elements)
            {
                var subElement = element;
                var subMepCurve = subElement as MEPCurve;
                var step = 0;
                // Walks from a non-curve neighbour through at most four non-curve elements until
                // an MEPCurve appears. For connector, elbow, pipe the first pass records the
                // elbow, scans its neighbours, meets the pipe and leaves the loop holding it.
                while (subMepCurve == null)
                {
                    // Stops when the walk comes back to the connector's own element or after four
                    // steps, leaving subMepCurve null for that branch.
                    if (subElement.Id.Equals(connector.Owner.Id) || step >= 4)
                    {
                        break;
                    }

                    fittingsInBetween.Add(subElement);
                    var subElements = GetConnectedElements(subElement);

                    var fittingFound = false;

                    // Within one step the last unvisited non-curve neighbour becomes the next
                    // element, and a curve ends the scan at once; with no unvisited neighbour the
                    // branch is given up.
                    foreach (Element subElementNew in subElements)
                    {
                        if (fittingsInBetween.Contains(subElementNew))
                        {
                            continue;
                        }

                        fittingFound = true;
                        subMepCurve = subElementNew as MEPCurve;
                        if (subMepCurve != null)
                        {
                            break;
                        }

                        subElement = subElementNew;
                    }

                    if (!fittingFound)
                    {
                        break;
                    }

                    ++step;
                }

                if (subMepCurve == null)
                {
                    continue;
                }

                // With noCheckDirection the first curve reached on any branch is returned.
                if (noCheckDirection)
                {
                    mepCurve = subMepCurve;
                    break;
                }

                // The curve's start-to-end vector must be parallel to the connector's BasisZ, so a
                // pipe running along the connector's axis is accepted and one leaving at a right
                // angle is skipped in favour of later branches.
                var mepCurveLocation = subMepCurve.Location as LocationCurve;
                // A curve located on a HermiteSpline ends the whole search with null, even if
                // other branches remain.
                if (mepCurveLocation.Curve as HermiteSpline != null)
                {
                    return null;
                }
                var origin = mepCurveLocation.Curve.GetEndPoint(0);
                var cVector = mepCurveLocation.Curve.GetEndPoint(1) - origin;
                // ReSharper disable once InvertIf
                if (!utilManager.IsParallelTo(vector, cVector))
                {
                    continue;
                }

                mepCurve = subMepCurve;
                break;
            }

            return mepCurve;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="fittingsInBetween"></param>
        /// <returns> </returns>
        public List<Element> GetConnectedPipes(Element baseElement, List<Element> fittingsInBetween)
        {
            var pipes = new List<Element>();
            // The base is added to fittingsInBetween before anything else, so it counts as visited
            // even when it is not a FamilyInstance and the method returns early.
            fittingsInBetween.Add(baseElement);
            var connected = GetConnectedElements(baseElement);
            if (connected == null || connected.Size.Equals(0))
            {
                return pipes;
            }

            // Only family instances are searched through; a curve or other element as base gives
            // an empty result.
            if (!(baseElement is FamilyInstance))
            {
                return pipes;
            }

            foreach (Element element in connected)
            {
                // Already visited elements are skipped by id; a curve neighbour is collected and a
                // non-curve neighbour is searched recursively with the same visited list, so each
                // fitting is entered once.
                if (fittingsInBetween.Exists(tmp => tmp.Id.Equals(element.Id)))
                {
                    continue;
                }

                var pipe = element as MEPCurve;
                if (pipe == null)
                {
                    pipes.AddRange(GetConnectedPipes(element, fittingsInBetween));
                }
                else
                {
                    pipes.Add(pipe);
                }
            }

            return pipes;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <param name="fittingsInBetween"></param>
        /// <returns> </returns>
        public ElementSet GetConnectedPipes(Element baseElement, out ElementSet fittingsInBetween)
        {
            var set = new ElementSet();
            // fittingsInBetween is created before the early returns, so the out value is always an
            // ElementSet, empty when nothing was walked.
            fittingsInBetween = new ElementSet();
            var connected = GetConnectedElements(baseElement);
            if (connected == null || connected.Size.Equals(0))
            {
                return set;
            }

            if (!(baseElement is FamilyInstance))
            {
                return set;

            }

            // A curve among the direct neighbours goes straight into the result; a non-curve
            // neighbour is followed as a chain, recording every element passed in
            // fittingsInBetween, which all neighbours share.
            foreach (Element element in connected)
            {
                var pipe = element as MEPCurve;
                var current = element;
                while (pipe == null)
                {
                    fittingsInBetween.Insert(current);
                    var connected2 = GetConnectedElements(current);

                    var found = false;

                    // Each step reads the neighbours of the last fitting, skipping the base and the
                    // fittings already passed, so the loop ends once no unvisited neighbour exists
                    // or a curve is found.
                    foreach (Element element2 in connected2)
                    {
                        if (element2.Id.Equals(baseElement.Id) || fittingsInBetween.Contains(element2))
                        {
                            continue;
                        }

                        found = true;
                        pipe = element2 as MEPCurve;
                        if (pipe != null)
                        {
                            break;
                        }

                        current = element2;
                    }

                    if (!found)
                    {
                        break;
                    }
                }

                // A chain that never reaches a curve contributes nothing.
                if (pipe == null)
                {
                    continue;
                }

                set.Insert(pipe);
            }

            // All or nothing: when fewer curves were found than the base has valid connectors, the
            // set is emptied, so a tee with three connectors but only two reachable pipes returns
            // an empty set.
            var connectors = GetConnectors(baseElement);
            if (set.Size < connectors.Size)
            {
                set.Clear();
            }

            return set;
        }

        /// <summary>
        /// </summary>
        /// <param name="baseElement"> </param>
        /// <returns> </returns>
        public bool DisconnectConnectedElement(Element baseElement)
        {
            // Calls DisconnectFrom for every reference of each connected connector without
            // filtering by IsValid or owner, and reports true once any call has been made.
            var disconnected = false;
            if (!(baseElement is FamilyInstance) && !(baseElement is MEPCurve))
            {
                return disconnected;
            }

            var connectors = GetConnectors(baseElement);
            if (connectors == null)
            {
                return disconnected;
            }

            foreach (Connector c in connectors)
            {
                if (!c.IsConnected)
                {
                    continue;
                }

                foreach (Connector r in c.AllRefs)
                {
                    c.DisconnectFrom(r);
                    disconnected = true;
                }
            }

            return disconnected;
        }

        /// <summary>
        /// </summary>
        /// <param name="connector"> </param>
        /// <returns> </returns>
        public List<Connector> DisconnectConnector(Connector connector)
        {
            // Returns the references the connector was disconnected from; a null, invalid or
            // unconnected connector returns an empty list.
            var connectors = new List<Connector>();

            if (connector == null || !IsValid(connector))
            {
                return connectors;
            }

            if (connector.IsConnected)
            {
                foreach (Connector r in connector.AllRefs)
                {
                    connector.DisconnectFrom(r);
                    connectors.Add(r);
                }
            }

            return connectors;
        }

        /// <summary>
        /// Get all ConnectorElements from a Document
        /// </summary>
        /// <param name="document"> </param>
        /// <returns> </returns>
        public List<ConnectorElement> GetConnectorElements(Document document)
        {
            // Works only in family documents: a null document or a project document returns null
            // rather than an empty list.
            if (document == null)
            {
                return null;
            }

            if (!document.IsFamilyDocument)
            {
                return null;
            }

            var elements = new List<ConnectorElement>();

            foreach (Element e in new FilteredElementCollector(document).OfClass(typeof(ConnectorElement)))
            {
                elements.Add((ConnectorElement)e);
            }

            return elements;
        }

        /// <summary>
        /// Get first or default connected element of a Connector
        /// </summary>
        /// <param name="connector"> </param>
        /// <returns> </returns>
        public Element GetFirstConnectedElement(Connector connector)
        {
            // Returns the owner of the first valid reference that belongs to another element, or
            // null for a null or unconnected connector.
            Element found = null;
            if (connector == null)
            {
                return found;
            }

            if (connector.IsConnected)
            {
                foreach (Connector r in connector.AllRefs)
                {
                    if (IsValid(r))
                    {
                        var e = r.Owner;
                        if (e.Id != connector.Owner.Id)
                        {
                            found = e;
                            break;
                        }
                    }
                }
            }

            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="element"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public ConnectorManager GetConnectorManager(Element element)
        {
            ConnectorManager manager = null;
            // Fabrication parts, family instances with an MEP model, MEP curves and wires supply a
            // manager; a family instance without an MEP model and any other element type give
            // null.
            switch (element)
            {
                case null:
                    return manager;
                case FabricationPart _:
                    manager = (element as FabricationPart).ConnectorManager;
                    break;
                default:
                    if (element is FamilyInstance instance)
                    {
                        var model = instance.MEPModel;
                        if (model != null)
                        {
                            manager = model.ConnectorManager;
                        }
                    }
                    else if (element is MEPCurve curve)
                    {
                        return curve.ConnectorManager;
                    }
                    else if (element is Wire wire)
                    { 
                        return wire.ConnectorManager;
                    }
                    break;
            }
            return manager;
        }

        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="type"> </param>
        /// <returns> </returns>
        public Element GetFirstTypedElement(Document doc, Type type)
        {
            Element element = null;

            // Returns null when no element of the class exists, otherwise the first element in
            // collector order; Count enumerates the collector once before First reads it again.
            var collector = new FilteredElementCollector(doc).OfClass(type);
            if (collector == null || collector.Count().Equals(0))
            {
                return element;
            }

            element = collector.First();

            return element;
        }
        
        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="type"> </param>
        /// <returns> </returns>
        public List<Element> GetTypedElements(Document doc, Type type)
        {
            var list = new List<Element>();

            // Reads the collector through its element iterator, resetting it so MoveNext starts
            // before the first element; null entries are skipped.
            var iterator = new FilteredElementCollector(doc).OfClass(type).GetElementIterator();
            iterator.Reset();

            while (iterator.MoveNext())
            {
                var element = iterator.Current;
                if (element != null)
                {
                    list.Add(element);
                }
            }

            return list;
        }

        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="type"> </param>
        /// <returns> </returns>
        public List<ElementId> GetTypedElementIds(Document doc, Type type)
        {
            var elementIds = new List<ElementId>();

            // Returns an empty list when no element of the class exists, otherwise every matching
            // id.
            var collector = new FilteredElementCollector(doc).OfClass(type);
            if (collector == null || collector.Count().Equals(0))
            {
                return elementIds;
            }

            elementIds = collector.ToElementIds().ToList();

            return elementIds;
        }

        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="type"> </param>
        /// <param name="name"> </param>
        /// <returns> </returns>
        public List<Element> GetTypedElementsByNamePrefix(Document doc, Type type, string name)
        {
            var typedElements = new List<Element>();

            // The prefix test is StartsWith, which is case-sensitive and uses the current culture,
            // so prefix "Pipe" does not match a name beginning "pipe".
            return new FilteredElementCollector(doc).OfClass(type).Where(e => e.Name.StartsWith(name)).ToList();
        }

        /// <summary>
        /// Get all Document levels with absolute elevations
        /// </summary>
        /// <param name="document"> </param>
        /// <returns> </returns>
        public SortedList GetDocumentLevels(Document document)
        {
            // Levels are keyed by elevation in a SortedList, so keys and values come out in
            // ascending elevation.
            var list = new SortedList();
            var iterator = new FilteredElementCollector(document).OfClass(typeof(Level)).GetElementIterator();
            iterator.Reset();
            while (iterator.MoveNext())
            {
                if (!(iterator.Current is Level level))
                {
                    continue;
                }

                // Only one level per elevation is kept, the first accepted in collector order;
                // this check runs before the building-story test, so a non-story level does not
                // block a story level at the same height.
                if (list.ContainsKey(level.Elevation))
                {
                    continue;
                }

                // Levels whose building-story value reads 0 are left out; a null value keeps the
                // level.
                var isBuildingStory = parameterManager.GetParameterValue(level, GalritraBuiltInParameter.LEVEL_IS_BUILDING_STORY);
                if (isBuildingStory != null && (int)isBuildingStory == 0)
                {
                    continue;
                }

                list.Add(level.Elevation, level);
            }

            return list;
        }

        /// <summary>
        /// Get all Document levels with absolute elevations
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="elevation"> </param>
        /// <returns> </returns>
        public ElementId GetLevelIdForElevation(Document doc, double elevation)
        {
            var found = ElementId.InvalidElementId;
            // Starts from the lowest level, so an elevation below every level maps to it; an empty
            // level list makes GetByIndex(0) throw ArgumentOutOfRangeException.
            var list = GetDocumentLevels(doc);
            // ReSharper disable once RedundantCast
            found = ((Level)list.GetByIndex(0)).Id;
            foreach (DictionaryEntry entry in list)
            {
                if (!(entry.Value is Level level))
                {
                    continue;
                }

                // Walks up the ascending list and keeps the last level not above the elevation:
                // with levels at 0, 3 and 6, elevation 4 gives the level at 3 and elevation 6
                // gives the level at 6.
                if (level.Elevation > elevation)
                {
                    break;
                }

                found = level.Id;
            }

            return found;
        }

        /// <summary>
        /// Get level based on elevation
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="elevation"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Level GetLevelForElevation(Document doc, double elevation)
        {
            var list = GetDocumentLevels(doc);
            // Rebuilds the level list on each call; callers that look up many elevations can pass
            // one list to the SortedList overload instead.
            return GetLevelForElevation(list, elevation);
        }

        /// <summary>
        /// Get level based on elevation
        /// </summary>
        /// <param name="sortedList"> </param>
        /// <param name="elevation"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Level GetLevelForElevation(SortedList sortedList, double elevation)
        {
            Level found = null;
            // ReSharper disable once RedundantAssignment
            found = sortedList.GetByIndex(0) as Level;
            // Same rule as GetLevelIdForElevation, returning the Level: with levels at 0 and 3,
            // elevation -1 gives the level at 0 and elevation 10 gives the level at 3.
            foreach (DictionaryEntry entry in sortedList)
            {
                if (!(entry.Value is Level level))
                {
                    continue;
                }

                if (level.Elevation > elevation)
                {
                    break;
                }

                found = level;
            }

            return found;
        }

        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="levelName"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public Level GetLevel(Document doc, string levelName)
        {
            // ReSharper disable once PossibleNullReferenceException
            return new FilteredElementCollector(doc).OfClass(typeof(Level)).Where(item => item.Name == levelName).FirstOrDefault() as Level;
        }

        /// <summary>
        /// Get the level an element belongs to
        /// </summary>
        /// <param name="doc"></param>
        /// <param name="element"></param>
        /// <returns></returns>
        [CanBeNull]
        public Level GetElementLevel(Document doc, Element element)
        {
            Level level = null;
            if (element == null)
            {
                return level;
            }

            // The element's own LevelId wins whenever it is valid.
            var elementId = element.LevelId;
            if (elementId != ElementId.InvalidElementId)
            {
                return doc.GetElement(elementId) as Level;
            }

            Parameter parameter;
            // Otherwise level parameters are tried in a fixed order (schedule base level,
            // fabrication level, top level, schedule-only level, wall base constraint), each only
            // while no valid id has been found yet.
            parameter = element.get_Parameter(BuiltInParameter.SCHEDULE_BASE_LEVEL_PARAM);
            if (parameter != null && elementId == ElementId.InvalidElementId)
            {
                elementId = parameter.AsElementId();
            }

            if (elementId == ElementId.InvalidElementId)
            {
                parameter = element.get_Parameter(BuiltInParameter.FABRICATION_LEVEL_PARAM);
                if (parameter != null && elementId == ElementId.InvalidElementId)
                {
                    elementId = parameter.AsElementId();
                }
            }

            if (elementId == ElementId.InvalidElementId)
            {
                parameter = element.get_Parameter(BuiltInParameter.RBS_SCHEDULE_TOP_LEVEL_PARAM);
                if (parameter != null && elementId == ElementId.InvalidElementId)
                {
                    elementId = parameter.AsElementId();
                }
            }

            if (elementId == ElementId.InvalidElementId)
            {
                parameter = element.get_Parameter(BuiltInParameter.INSTANCE_SCHEDULE_ONLY_LEVEL_PARAM);
                if (parameter != null && elementId == ElementId.InvalidElementId)
                {
                    elementId = parameter.AsElementId();
                }
            }

            if (elementId == ElementId.InvalidElementId)
            {
                parameter = element.get_Parameter(BuiltInParameter.WALL_BASE_CONSTRAINT);
                if (parameter != null && elementId == ElementId.InvalidElementId)
                {
                    elementId = parameter.AsElementId();
                }
            }

            // parameter still refers to the one that supplied the id, since later lookups only run
            // while the id is invalid; the result is null when that id does not belong to a Level.
            if (elementId != ElementId.InvalidElementId)
            {
                level = doc.GetElement(parameter.AsElementId()) as Level;
            }

            return level;
        }

        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <returns> </returns>
        public List<Level> GetLevels(Document doc)
        {
            var list = new List<Level>();

            // Returns every level in collector order, unsorted and including non-story levels,
            // unlike GetDocumentLevels.
            foreach (Level level in new FilteredElementCollector(doc).OfClass(typeof(Level)))
            {
                if (level == null)
                {
                    continue;
                }

                list.Add(level);
            }

            return list;
        }

        /// <summary>
        /// </summary>
        /// <param name="document"> </param>
        /// <param name="addNone"> </param>
        /// <returns> </returns>
        public Dictionary<string, int> GetLevelsAndReferencePlanes(Document document, bool addNone)
        {
            var dictionary = new Dictionary<string, int>();
            if (addNone)
            {
                dictionary.Add(@"<none>", -1);
            }

            var documentLevels = GetDocumentLevels(document);
            foreach (Level documentLevel in documentLevels.GetValueList())
            {
                var levelString = @"Level: " + documentLevel.Name;
                if (!dictionary.ContainsKey(levelString))
                {
                    dictionary.Add(levelString, documentLevel.Id.IntegerValue);
                }
            }

            var refPlanes = GetRefPlanes(document);
            foreach (var refPlane in refPlanes)
            {
                // Reference planes still named exactly "Reference Plane" are left out of the list.
                if (refPlane.Name.Equals(@"Reference Plane"))
                {
                    continue;
                }

                var refPlaneString = @"Reference Plane: " + refPlane.Name;
                if (!dictionary.ContainsKey(refPlaneString))
                {
                    dictionary.Add(refPlaneString, refPlane.Id.IntegerValue);
                }
            }

            return dictionary;
        }

        /// <summary>
        /// Get the <see cref="FamilySymbol"/> with the given name for the given <see cref="Family"/>
        /// </summary>
        /// <param name="family">The <see cref="Family"/> where a <see cref="FamilySymbol"/> should be searched</param>
        /// <param name="symbolName">The name of the <see cref="FamilySymbol"/></param>
        /// <returns></returns>
        [CanBeNull]
        public FamilySymbol GetSymbolFromFamily(Family family, string symbolName)
        {
            // Compares type names ignoring case with the invariant culture and returns the first
            // match, or null for a null family or no match.
            FamilySymbol symbol = null;
            if (family == null)
            {
                return symbol;
            }

            var doc = family.Document;
            var ids = family.GetFamilySymbolIds();
            foreach (var id in ids)
            {
                // ReSharper disable once PossibleNullReferenceException
                var type = doc.GetElement(id) as FamilySymbol;
                // ReSharper disable once PossibleNullReferenceException
                if (!type.Name.Equals(symbolName, StringComparison.InvariantCultureIgnoreCase))
                {
                    continue;
                }

                symbol = type;
                break;
            }

            return symbol;
        }

        /// <summary>
        /// </summary>
        /// <param name="name"> </param>
        /// <param name="doc"> </param>
        /// <returns> </returns>
        [CanBeNull]
        public ReferencePlane GetRefPlaneByName(string name, Document doc)
        {
            ReferencePlane refplane = null;

            // Returns the first reference plane whose name equals name exactly, case-sensitive, or
            // null when there is none.
            var planes = new FilteredElementCollector(doc).OfClass(typeof(ReferencePlane)).Where(e => e.Name.Equals(name));
            if (planes == null)
            {
                return refplane;
            }

            foreach (var element in planes)
            {
                refplane = element as ReferencePlane;
                if (refplane != null && refplane.Name.Equals(name))
                {
                    return refplane;
                }
            }

            return refplane;
        }

        /// <summary>
        /// </summary>
        /// <param name="doc"> </param>
        /// <returns> </returns>
        public List<ReferencePlane> GetRefPlanes(Document doc)
        {
            var collector = new FilteredElementCollector(doc).OfClass(typeof(ReferencePlane));
            return collector.Cast<ReferencePlane>().ToList();
        }

        /// <summary>
        /// </summary>
        /// <param name="element"> </param>
        /// <returns> </returns>
        public XYZ GetElementOrigin(Element element)
        {
            // Point-located elements give their point, curve-located ones the curve midpoint by
            // normalized parameter, and every other element or a null element gives (0,0,0).
            var point = XYZ.Zero;
            if (element == null)
            {
                return point;
            }

            if (element.Location is LocationPoint)
            {
                point = (element.Location as LocationPoint).Point;
            }
            else if (element.Location is LocationCurve)
            {
                // ReSharper disable once PossibleNullReferenceException
                var curve = (element.Location as LocationCurve).Curve;
                // An unbound curve is first bound to the parameter range 0 to 1, after which 0.5
                // is evaluated as a normalized parameter.
                if (!curve.IsBound)
                {
                    curve.MakeBound(0.0, 1.0);
                }

                point = curve.Evaluate(0.5, true);
            }
            return point;
        }


        /// <summary>
        /// </summary>
        /// <param name="element"> </param>
        /// <param name="move"> </param>
        /// <param name="rotations"> </param>
        public void TransformElement(Element element, XYZ move, double[] rotations)
        {
            if (element == null || element.Id == ElementId.InvalidElementId)
            {
                return;
            }

            var document = element.Document;
            var rotationOrigin = XYZ.Zero;

            // When Location is null, a zero-length move and, if still needed, a document
            // Regenerate are issued before Location is read again; if it stays null the rotation
            // origin remains (0,0,0).
            if (element.Location == null)
            {
                ElementTransformUtils.MoveElement(element.Document, element.Id, XYZ.Zero);
                if (element.Location == null)
                {
                    element.Document.Regenerate();
                }
            }
            if (element.Location != null)
            {
                LocationPoint pointLocation;
                LocationCurve curveLocation;
                // The rotation origin is the location point, or the midpoint between the location
                // curve's two end points, fixed once before any rotation.
                if ((pointLocation = element.Location as LocationPoint) != null)
                {
                    rotationOrigin = pointLocation.Point;
                }
                else if ((curveLocation = element.Location as LocationCurve) != null)
                {
                    var origin = curveLocation.Curve.GetEndPoint(0);
                    var vector = curveLocation.Curve.GetEndPoint(1) - origin;
                    rotationOrigin = origin.Add(vector.Multiply(0.5));
                }
            }

            // rotations must hold at least three angles in radians, indexed X, Y, Z; they are
            // applied in the order Y, Z, X about axes through the same origin, and zero angles are
            // skipped, so {0, 0, π/2} gives only a 90 degree turn about the vertical axis.
            if (!utilManager.IsZero(rotations[1]))
            {
                ElementTransformUtils.RotateElement(document, element.Id, Line.CreateUnbound(rotationOrigin, XYZ.BasisY), rotations[1]);
            }

            if (!utilManager.IsZero(rotations[2]))
            {
                ElementTransformUtils.RotateElement(document, element.Id, Line.CreateUnbound(rotationOrigin, XYZ.BasisZ), rotations[2]);
            }

            if (!utilManager.IsZero(rotations[0]))
            {
                ElementTransformUtils.RotateElement(document, element.Id, Line.CreateUnbound(rotationOrigin, XYZ.BasisX), rotations[0]);
            }

            // The move comes last and only for a non-zero vector, so it never shifts the rotation
            // origin used above.
            if (move.GetLength() > 0)
            {
                ElementTransformUtils.MoveElement(document, element.Id, move);
            }
        }

        /// <summary>
        /// </summary>
        /// <param name="document"> </param>
        /// <param name="elements"> </param>
        /// <param name="move"> </param>
        /// <param name="rotations"> </param>
        /// <param name="rotationOrigin"> The rotation origin </param>
        public void TransformElements(Document document, ICollection<ElementId> elements, XYZ move, double[] rotations, XYZ rotationOrigin)
        {
            // Uses the caller's rotationOrigin for all elements with the same Y, Z, X rotation
            // order; the final move is issued even when move is zero.
            if (document == null || elements == null || elements.Count == 0)
            {
                return;
            }

            if (!utilManager.IsZero(rotations[1]))
            {
                ElementTransformUtils.RotateElements(document, elements, Line.CreateUnbound(rotationOrigin, XYZ.BasisY), rotations[1]);
            }

            if (!utilManager.IsZero(rotations[2]))
            {
                ElementTransformUtils.RotateElements(document, elements, Line.CreateUnbound(rotationOrigin, XYZ.BasisZ), rotations[2]);
            }

            if (!utilManager.IsZero(rotations[0]))
            {
                ElementTransformUtils.RotateElements(document, elements, Line.CreateUnbound(rotationOrigin, XYZ.BasisX), rotations[0]);
            }

            ElementTransformUtils.MoveElements(document, elements, move);
        }

        /// <summary>
        /// </summary>
        /// <param name="element"> </param>
        /// <returns> </returns>
        public Transform GetTransform(Element element)
        {
            var transform = Transform.Identity;
            if (element is FamilyInstance instance)
            {
                // Flipped instances take the total transform, negate BasisX when hand-flipped and
                // BasisY when facing-flipped, and return at once.
                if (instance.HandFlipped || instance.FacingFlipped)
                {
                    transform = instance.GetTotalTransform();
                    if (instance.HandFlipped)
                    {
                        transform.BasisX = transform.BasisX.Negate();
                    }

                    if (instance.FacingFlipped)
                    {
                        transform.BasisY = transform.BasisY.Negate();
                    }

                    return transform;
                }

                // Unflipped instances get a transform built from their location, hand orientation
                // and facing orientation.
                var builder = new TransformBuilder();
                builder.SetLocation(instance.Location);
                builder.Direction = instance.HandOrientation;

                var width = instance.FacingOrientation;
                // A facing orientation of near-zero length is replaced by (-1,0,0), so the builder
                // always receives a width direction.
                if (width.GetLength() < utilManager.EqualPointF)
                {
                    width = new XYZ(-1, 0, 0);
                }

                if ((instance.FacingFlipped && !instance.HandFlipped) || (!instance.FacingFlipped && instance.HandFlipped))
                {
                    builder.Direction = builder.Direction.Negate();
                }
                builder.WidthDirection = width;

                return builder.ToTransform();
            }
            if (element is MEPCurve curve)
            {
                // MEP curves on a line use its end points and the BasisX of the connector at the
                // start point; when no connector lies there the identity remains.
                var curveLocation = (curve.Location as LocationCurve).Curve as Line;
                switch (curveLocation)
                {
                    // Spline-located curves get only a translation to the first control point;
                    // other non-line curves get identity.
                    case null when (curve.Location as LocationCurve).Curve is HermiteSpline subCurveLocation:
                        transform = Transform.CreateTranslation(subCurveLocation.ControlPoints[0]);
                        break;
                    case null:
                        transform = Transform.Identity;
                        break;
                    default:
                        var builder = new TransformBuilder();
                        var connector = GetConnectorAtPoint(element, curveLocation.GetEndPoint(0));
                        if (connector != null)
                        {
                            transform = TransformBuilder.GetPipeTransform(curveLocation.GetEndPoint(0), curveLocation.GetEndPoint(1), connector.CoordinateSystem.BasisX);
                        }
                        break;
                }
            }
            else if (element is ModelCurve modelCurve)
            {
                var curveLocation = ((modelCurve.Location as LocationCurve)?.Curve) as Line;
                if (curveLocation == null)
                {
                    // ReSharper disable once PossibleNullReferenceException
                    var subCurveLocation = (modelCurve.Location as LocationCurve).Curve as HermiteSpline;
                    if (subCurveLocation != null)
                    {
                        transform = Transform.CreateTranslation(subCurveLocation.ControlPoints[0]);
                    }
                    else
                    {
                        transform = Transform.Identity;
                    }
                }
                else
                {
                    var builder = new TransformBuilder();
                    var origin = curveLocation.GetEndPoint(0);
                    var destination = curveLocation.GetEndPoint(1);
                    var vector = destination - origin;
                    // Model lines take their width direction from NewWidthDirection, which turns
                    // the Y axis the same way the X axis turns into the line direction.
                    var width = NewWidthDirection(XYZ.BasisX, XYZ.BasisY, vector);
                    transform = TransformBuilder.GetPipeTransform(origin, destination, width);
                }
            }
            else if (element is Group group)
            {
                // Groups and assemblies keep identity axes moved to their location point.
                transform.Origin = (group.Location as LocationPoint).Point;
            }
            else if (element is AssemblyInstance assemblyInstance)
            { 
                transform.Origin = (assemblyInstance.Location as LocationPoint).Point;
            }
            else
            {
                // Other elements use their location point as origin, or line and spline handling
                // like that for model curves; with neither a point nor a curve location the
                // identity is returned.
                var point = element.Location as LocationPoint;
                if (point == null)
                {
                    if (element.Location is LocationCurve locationCurve)
                    {
                        var curveLocation = locationCurve.Curve as Line;
                        if (curveLocation == null)
                        {
                            if (locationCurve.Curve is HermiteSpline subCurveLocation)
                            {
                                transform = Transform.CreateTranslation(subCurveLocation.ControlPoints[0]);
                            }
                            else
                            {
                                transform = Transform.Identity;
                            }
                        }
                        else
                        {
                            var builder = new TransformBuilder();
                            var origin = curveLocation.GetEndPoint(0);
                            var destination = curveLocation.GetEndPoint(1);
                            var vector = destination - origin;
                            // For other line-located elements the width vector is the line
                            // direction turned a quarter to the left in plan, as for model lines.
                            transform = TransformBuilder.GetPipeTransform(origin, destination, new XYZ(-vector.Y, vector.X, vector.Z));
                        }
                    }
                }
                else
                {
                    transform.Origin = point.Point;
                }
            }

            return transform;
        }

        /// <summary>
        /// </summary>
        /// <param name="elementList"> </param>
        /// <param name="ignoreDifferentDirection"> </param>
        /// <param name="ignoreDifferentSize"> </param>
        /// <param name="maxDistance"></param>
        /// <param name="transaction"> </param>
        /// <returns> True if there was a connection </returns>
        public bool ConnectNearConnectors(IList<Element> elementList, bool ignoreDifferentDirection, bool ignoreDifferentSize, double maxDistance, Transaction transaction)
        {
            using (monitoredExecutionContext.MonitorMethod<ElementManager>(nameof(ConnectNearConnectors))
                .WithParameter(nameof(elementList), elementList)
                .WithParameter(nameof(ignoreDifferentDirection), ignoreDifferentDirection)
                .WithParameter(nameof(ignoreDifferentSize), ignoreDifferentSize)
                .WithParameter(nameof(maxDistance), maxDistance)
                .WithParameter(nameof(transaction), transaction)
                .WithTiming())
            {
                var connected = false;
                if (elementList == null || elementList.Count.Equals(0))
                {
                    return connected; 
                }

                // When the document is not modifiable no transaction is open, so this method
                // starts and then commits or rolls back the passed transaction itself; otherwise
                // it works inside the caller's transaction and leaves it alone.
                var ownsTransaction = !elementList.FirstOrDefault()!.Document.IsModifiable;
                // A maxDistance of 0 stands for the default 10, given in the same units
                // ConnectConnector expects before applying Mm2F.
                if (maxDistance.Equals(0))
                {
                    maxDistance = 10;
                }

                // elements holds the candidates still open for matching; ToDictionary throws
                // ArgumentException if the list contains the same id twice.
                var elements = elementList.ToDictionary(e => e.Id, e => e);

                try
                {
                    var maxDistanceInFeet = utilManager.Mm2F(maxDistance);
                    if (ownsTransaction)
                    {
                        transaction.Start();
                    }

                    foreach (var element in elementList)
                    {
                        // An element already removed because all its connectors were joined is
                        // skipped; otherwise it is removed before its own connectors are
                        // processed, so it is never matched with itself and each pair is tried
                        // from one side only.
                        if (!elements.ContainsKey(element.Id))
                        {
                            continue;
                        }

                        elements.Remove(element.Id);
                        // Elements deleted or invalidated by earlier steps are skipped after
                        // leaving the candidate set.
                        if (!element.IsValidObject)
                        {
                            continue;
                        }

                        var connectors = GetConnectors(element);
                        if (connectors == null)
                        {
                            continue;
                        }

                        // A Revit InvalidOperationException while handling one element's
                        // connectors abandons that element's remaining connectors and moves on to
                        // the next element without ending the pass.
                        try
                        {
                            foreach (Connector c in connectors)
                            {
                                if (c.IsConnected)
                                {
                                    continue;
                                }

                                // Electrical connectors are never joined by this pass.
                                if (c.Domain == Domain.DomainElectrical)
                                {
                                    continue;
                                }

                                var origin = c.Origin;
                                Element delete = null;
                                foreach (var element1 in elements.Values)
                                {
                                    // A candidate must lie within maxDistanceInFeet of this connector and face
                                    // exactly opposite it, within a tolerance of 0.001 on the
                                    // summed basis vectors.
                                    if (GetConnectorAtPointWithDirection(element1, origin, c.CoordinateSystem.BasisZ, maxDistanceInFeet) is not { } ca)
                                    {
                                        continue;
                                    }

                                    // When the matched connectors are not quite coincident, the
                                    // end of whichever side is an MEP curve (the current element
                                    // checked first) is moved to the result of
                                    // utilManager.ClosestPointTo along that connector's axis
                                    // before connecting.
                                    if (c.CoordinateSystem.Origin.DistanceTo(ca.CoordinateSystem.Origin) > utilManager.EqualPointF)
                                    {
                                        if (c.Owner is MEPCurve)
                                        {
                                            var newOrigin = utilManager.ClosestPointTo(c.CoordinateSystem.Origin, ca.CoordinateSystem.Origin, c.CoordinateSystem.BasisZ);
                                            SetNewCurveEndPoint(c.Owner as MEPCurve, c.CoordinateSystem.Origin, newOrigin);
                                        }
                                        else if (ca.Owner is MEPCurve)
                                        {
                                            var newOrigin = utilManager.ClosestPointTo(ca.CoordinateSystem.Origin, c.CoordinateSystem.Origin, ca.CoordinateSystem.BasisZ);
                                            SetNewCurveEndPoint(ca.Owner as MEPCurve, ca.CoordinateSystem.Origin, newOrigin);
                                        }
                                    }

                                    // maxDistance is passed unconverted because ConnectConnector
                                    // applies Mm2F itself; a rejected pair lets the search
                                    // continue with the next candidate.
                                    if (!ConnectConnector(c, ca, ignoreDifferentDirection, ignoreDifferentSize, maxDistance))
                                    {
                                        continue;
                                    }

                                    // After a successful join the search for this connector ends;
                                    // a candidate with an open connector left stays available,
                                    // while one with none left is removed from the candidates.
                                    if (HasOpenConnector(element1))
                                    {
                                        break;
                                    }

                                    delete = element1;
                                    break;
                                }

                                if (delete == null)
                                {
                                    continue;
                                }

                                elements.Remove(delete.Id);
                            }
                        }
                        catch (Autodesk.Revit.Exceptions.InvalidOperationException)
                        {
                        } 
                    }

                    // The return value reports completion, not joins: with its own transaction it
                    // is true only if the commit succeeds, and inside a caller's transaction it is
                    // true whenever the pass finishes.
                    if (ownsTransaction)
                    {
                        connected = transaction.Commit() == TransactionStatus.Committed;
                    }
                    else
                    {
                        connected = true;
                    }
                }
                catch (Exception ex)
                {
                    // Any other exception rolls back a transaction this method started and is
                    // rethrown as a new Exception whose message is the full text of the original
                    // and whose inner exception is the original's inner exception.
                    if (ownsTransaction)
                    {
                        transaction.RollBack();
                    }

                    Console.WriteLine(@"Error in ConnectNearConnectors: " + ex);
                    throw new Exception(ex.ToString(), ex.InnerException);
                }

                return connected;
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="activeView"></param>
        /// <param name="element"></param>
        /// <param name="point"></param>
        /// <param name="elementTransform"></param>
        /// <returns></returns>
        public PlanarFace GetElementFaceAtPoint(View activeView, Element element, XYZ point, out Transform elementTransform)
        {
            PlanarFace pf = null;
            elementTransform = Transform.Identity;
            if (activeView == null || element == null)
            {
                return pf;
            }

            // Geometry is read for the given view with references computed, hidden objects left
            // out, so a returned face carries a Reference.
            var options = new Options
            {
                ComputeReferences = true,
                IncludeNonVisibleObjects = false,
                View = activeView
            };

            var gE = element.get_Geometry(options);
            double maxArea = 0;
            Solid s = null;

            // For family instances the geometry inside each GeometryInstance is used: instance
            // geometry when the instance has modified geometry and it holds a solid, otherwise
            // symbol geometry with elementTransform set to the instance's total transform so the
            // caller can map the face into the model.
            if (element is FamilyInstance)
            {
                var fi = element as FamilyInstance;

                foreach (var go in gE.OfType<GeometryInstance>())
                {
                    if (fi.HasModifiedGeometry())
                    {
                        var instanceGeometryElement = go.GetInstanceGeometry();
                        if (instanceGeometryElement.OfType<Solid>().Any())
                        {
                            gE = instanceGeometryElement;
                        }
                    }
                    else
                    {
                        gE = go.GetSymbolGeometry();
                        elementTransform = fi.GetTotalTransform();
                    }
                }
            }
            
            if (gE == null)
            {
                return pf;
            }

            // The solid with the largest surface area is chosen; zero-area solids never qualify
            // because the comparison against a start of 0 is strict.
            foreach (var go in gE.OfType<Solid>())
            {
                if (!(go.SurfaceArea > maxArea))
                {
                    continue;
                }

                s = go;
                maxArea = go.SurfaceArea;
            }

            if (s == null)
            {
                return pf;
            }

            PlanarFace maxPlanarFace = null;
            double farea = 0;
            // Among that solid's planar faces the largest is kept whose plane passes through the
            // point, tested by ClosestPointTo returning the point itself; the result is null when
            // no face passes.
            foreach (var face in s.Faces.OfType<PlanarFace>())
            {
                // ReSharper disable once PossibleNullReferenceException
                if (!(face.Area > farea))
                {
                    continue;
                }

                if (!utilManager.ClosestPointTo(point, face.Origin, face.FaceNormal).IsAlmostEqualTo(point))
                {
                    continue;
                }

                maxPlanarFace = face;
                farea = face.Area;
            }

            pf = maxPlanarFace;

            return pf;
        }

        /// <summary>
        /// Get a material by a given name
        /// </summary>
        /// <param name="doc"> </param>
        /// <param name="name"> </param>
        /// <returns>
        /// </returns>
        public Material GetMaterialByName(Document doc, string name)
        {
            Material mat = null;
            // A null or empty name returns null without querying the document.
            if (string.IsNullOrEmpty(name))
            {
                return mat;
            }

            // Names are compared lower-cased in the current culture and again ignoring case with
            // the invariant culture; the first material passing both is returned, or null.
            var mats = new FilteredElementCollector(doc).OfClass(typeof(Material)).Where(e => e.Name.ToLower().Equals(name.ToLower())).Cast<Material>();
            if (mats != null)
            {
                foreach (var material in mats)
                {
                    if (material.Name.Equals(name, StringComparison.InvariantCultureIgnoreCase))
                    {
                        mat = material;
                        break;
                    }
                }
            }

            return mat;
        }

        /// <summary>
        /// Get a material by a given name or create a new one if it does not exist yet
        /// </summary>
        /// <param name="document"></param>
        /// <param name="materialDefinition"></param>
        /// <returns></returns>
        public Material GetOrCreateMaterial(Document document, MaterialDefinition materialDefinition)
        {
            if (materialDefinition == null || string.IsNullOrEmpty(materialDefinition.Name))
            {
                return null;
            }

            // An existing material is reused by case-insensitive ordinal name match, so only a
            // newly created material receives the colours from the definition.
            var collector = new FilteredElementCollector(document);
            collector.OfClass(typeof(Material));
            collector.WhereElementIsNotElementType();
            // ReSharper disable once PossibleNullReferenceException
            var existingMaterial = collector.FirstOrDefault(element => element.Name.Equals(materialDefinition.Name, StringComparison.OrdinalIgnoreCase)) as Material;
            if (existingMaterial != null)
            {
                return existingMaterial;
            }

            // Creating the material changes the document, so the caller needs an open transaction.
            var id = Material.Create(document, materialDefinition.Name);
            if (id != ElementId.InvalidElementId)
            {
                var element = document.GetElement(id);
                var material = element as Material;

                // RGBColor is split on semicolons: "255;128;0" gives red 255, green 128, blue 0.
                // Convert.ToByte throws for parts outside 0 to 255 or not numeric, and fewer than
                // three parts leave the colours unset.
                var s = materialDefinition.RGBColor.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                if (s.Length >= 3)
                {
                    // The same colour is used for the shading colour and for the surface
                    // foreground and background patterns.
                    var color = new Color(Convert.ToByte(s[0]), Convert.ToByte(s[1]), Convert.ToByte(s[2]));
                    material.Color = color;
                    SetMaterialSurfaceForegroundColor(material, color);
                    SetMaterialSurfaceBackgroundColor(material, color);
                }

                // Shading is set to use the material colour instead of the render appearance.
                material.UseRenderAppearanceForShading = false;
                return material;
            }
            // Returned when Material.Create gives an invalid id.
            return null;
        }

        /// <summary>
        /// Set the surface foreground color
        /// </summary>
        /// <param name="material"></param>
        /// <param name="color"></param>
        public void SetMaterialSurfaceForegroundColor(Material material, Color color)
        {
            // A null material or colour returns silently; the cut colour and the pattern-id
            // setters below follow the same guard before forwarding.
            if (material == null || color == null)
            {
                return;
            }

            revitProvider.SetMaterialSurfaceForegroundColor(material, color);
        }

        /// <summary>
        /// Set surface background color
        /// </summary>
        /// <param name="material"></param>
        /// <param name="color"></param>
        public void SetMaterialSurfaceBackgroundColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            revitProvider.SetMaterialSurfaceBackgroundColor(material, color);
        }

        /// <summary>
        /// Set cut pattern color
        /// </summary>
        /// <param name="material"></param>
        /// <param name="color"></param>
        public void SetMaterialCutForegroundPatternColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            revitProvider.SetMaterialCutForegroundPatternColor(material, color);
        }

        /// <summary>
        /// Set cut background pattern color
        /// </summary>
        /// <param name="material"></param>
        /// <param name="color"></param>
        public void SetMaterialCutBackgroundPatternColor(Material material, Color color)
        {
            if (material == null || color == null)
            {
                return;
            }

            revitProvider.SetMaterialCutBackgroundPatternColor(material, color);
        }

        /// <summary>
        /// Set pattern element of surface foreground
        /// </summary>
        /// <param name="material"></param>
        /// <param name="elementId"></param>
        public void SetMaterialSurfaceForegroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            revitProvider.SetMaterialSurfaceForegroundPatternId(material, elementId);
        }

        /// <summary>
        /// Set pattern element of surface background
        /// </summary>
        /// <param name="material"></param>
        /// <param name="elementId"></param>
        public void SetMaterialSurfaceBackgroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            revitProvider.SetMaterialSurfaceBackgroundPatternId(material, elementId);
        }

        /// <summary>
        /// Set pattern element of cutting foreground
        /// </summary>
        /// <param name="material"></param>
        /// <param name="elementId"></param>
        public void SetMaterialCutForegroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            revitProvider.SetMaterialCutForegroundPatternId(material, elementId);
        }

        /// <summary>
        /// Set pattern element of cutting background
        /// </summary>
        /// <param name="material"></param>
        /// <param name="elementId"></param>
        public void SetMaterialCutBackgroundPatternId(Material material, ElementId elementId)
        {
            if (material == null || elementId == null)
            {
                return;
            }

            revitProvider.SetMaterialCutBackgroundPatternId(material, elementId);
        }

        /// <summary>
        /// Get the surface foreground color of a material
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public Color GetMaterialSurfaceForegroundColor(Material material)
        {
            // The getters have no null guard; the material goes to the provider as given.
            return revitProvider.GetMaterialSurfaceForegroundColor(material);
        }

        /// <summary>
        /// Get the surface background color of a material
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public Color GetMaterialSurfaceBackgroundColor(Material material)
        {
            return revitProvider.GetMaterialSurfaceBackgroundColor(material);
        }

        /// <summary>
        /// Get the cut pattern color of a material
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public Color GetMaterialCutForegroundPatternColor(Material material)
        {
            return revitProvider.GetMaterialCutForegroundPatternColor(material);
        }

        /// <summary>
        /// Get the cut background pattern color of a material
        /// </summary>
        /// <param name="material"></param>
        /// <returns></returns>
        public Color GetMaterialCutBackgroundPatternColor(Material material)
        {
            return revitProvider.GetMaterialCutBackgroundPatternColor(material);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="textTypeName"></param>
        /// <returns></returns>
        public TextNoteType GetTextNoteTypeByName(Document document, string textTypeName)
        {
            // A null or empty name returns the first text note type found; otherwise names are
            // compared lower-cased in the current culture, and null is returned when nothing
            // matches.
            TextNoteType noteType = null;
            var collector = new FilteredElementCollector(document);
            foreach (var id in collector.OfClass(typeof(TextNoteType)).ToElementIds())
            {
                if (document.GetElement(id) is not TextNoteType type)
                {
                    continue;
                }

                if (textTypeName == null || textTypeName == "")
                {
                    noteType = type;
                    break;
                }

                if (type.Name.ToLower() != textTypeName.ToLower())
                {
                    continue;
                }

                noteType = type;
                break;
            }

            return noteType;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view"></param>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="xDirection"></param>
        /// <param name="normal"></param>
        /// <param name="textTypeName"></param>
        /// <param name="textAlignFlags"></param>
        /// <returns></returns>
        public TextNote AddTextNoteByName(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, string textTypeName, TextAlignFlags textAlignFlags)
        {
            // Passes width 0, which makes CreateTextNote let the note size itself to its text.
            return AddTextNoteByName(document, view, text, position, xDirection, normal, textTypeName, 0.0d, textAlignFlags);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view"></param>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="xDirection"></param>
        /// <param name="normal"></param>
        /// <param name="textNoteType"></param>
        /// <param name="textAlignFlags"></param>
        /// <returns></returns>
        public TextNote AddTextNoteByType(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, TextNoteType textNoteType, TextAlignFlags textAlignFlags)
        {
            // Passes width 0, so the automatic-width path is taken.
            return AddTextNoteByType(document, view, text, position, xDirection, normal, textNoteType, 0.0d, textAlignFlags);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view"></param>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="xDirection"></param>
        /// <param name="normal"></param>
        /// <param name="textNoteType"></param>
        /// <param name="textNoteWidth"></param>
        /// <param name="textAlignFlags"></param>
        /// <returns></returns>
        public TextNote AddTextNoteByType(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, TextNoteType textNoteType, double textNoteWidth, TextAlignFlags textAlignFlags)
        {
            // Negative widths are clamped to 0, the automatic-width case in CreateTextNote.
            textNoteWidth = Math.Max(textNoteWidth, 0.0d);
            return CreateTextNote(document, textNoteType, view, text, position, xDirection, normal, textNoteWidth, textAlignFlags);
        }

        /// <summary>
        /// Get existing or create new TextNoteType
        /// </summary>
        /// <param name="document"></param>
        /// <param name="typeName"></param>
        /// <param name="fontName"></param>
        /// <param name="textHeight"></param>
        /// <param name="createNonExisting"></param>
        /// <returns></returns>
        public TextNoteType GetOrCreateTextNoteType(Document document, string typeName, string fontName, double textHeight, bool createNonExisting)
        {
            // ReSharper disable once ComplexConditionExpression
            TextNoteType textNoteType = null;
            var found = false;
            var collector = new FilteredElementCollector(document);
            var typeTab = collector.OfClass(typeof(TextNoteType)).Cast<TextNoteType>();

            IList<TextNoteType> foundItems = new List<TextNoteType>();
            IList<TextNoteType> allItems = new List<TextNoteType>();

            foreach (var type in typeTab)
            {
                // First pass: with no font name every type is a candidate; otherwise a type
                // qualifies when its font matches ignoring case and bold, italic and underline are
                // all off, each test applied only where the parameter exists.
                var foundItem = fontName == string.Empty || fontName == null;
                if (!foundItem)
                {
                    var parameterFontName = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_FONT);
                    if (parameterFontName != null)
                    {
                        // ReSharper disable once PossibleNullReferenceException
                        foundItem = parameterFontName.AsString().ToLower() == fontName.ToLower();
                    }

                    if (foundItem)
                    {
                        var parameterFontBold = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_STYLE_BOLD);
                        if (parameterFontBold != null)
                        {
                            foundItem = parameterFontBold.AsInteger() == 0;
                        }
                    }

                    if (foundItem)
                    {
                        var parameterFontItalic = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_STYLE_ITALIC);
                        if (parameterFontItalic != null)
                        {
                            foundItem = parameterFontItalic.AsInteger() == 0;
                        }
                    }

                    if (foundItem)
                    {
                        var parameterFontUnderline = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_STYLE_UNDERLINE);
                        if (parameterFontUnderline != null)
                        {
                            foundItem = parameterFontUnderline.AsInteger() == 0;
                        }
                    }
                }

                if (foundItem)
                {
                    foundItems.Add(type);
                }

                allItems.Add(type);
            }

            // If no type qualifies, the size search falls back to all types.
            if (foundItems.Count == 0)
            {
                foundItems = allItems;
            }

            foreach (var type in foundItems)
            {
                var parameterFontHeight = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_SIZE);
                // Second pass: the text size must equal utilManager.Mm2F(textHeight) exactly as
                // doubles, so a value differing only by rounding does not match.
                if (parameterFontHeight == null || parameterFontHeight.AsDouble() != utilManager.Mm2F(textHeight))
                {
                    continue;
                }

                textNoteType = type;
                found = true;
                break;
            }

            // ReSharper disable once InvertIf
            if (createNonExisting && !found && allItems.Count > 0 && allItems[0] != null)
            {
                // The typeName argument is replaced by a name built from height and font: a height
                // of 2.5 gives "2.5 mm", or "2.5 mm " followed by the font, with any decimal comma
                // turned into a point.
                typeName = !string.IsNullOrEmpty(fontName)
                    ? $@"{textHeight.ToString().Replace(@",", @".")} mm {fontName}"
                    : $@"{textHeight.ToString().Replace(@",", @".")} mm";

                // An existing type with exactly that name is reused; otherwise the first type is
                // duplicated under it and only its text size is set, so other properties come from
                // that first type.
                textNoteType = allItems.FirstOrDefault(item => item.Name.Equals(typeName));
                if (textNoteType == null)
                {
                    if (allItems[0].Duplicate(typeName) is TextNoteType newTextNoteType)
                    {
                        parameterManager.GetParameter(newTextNoteType, GalritraBuiltInParameter.TEXT_SIZE).Set(utilManager.Mm2F(textHeight));
                        textNoteType = newTextNoteType;
                    }
                }
            }

            // Without createNonExisting, or in a document with no text note types, a failed search
            // returns null.
            return textNoteType;
        }

        /// <summary>
        /// Get existing or create new TextNoteType
        /// </summary>
        /// <param name="document"></param>
        /// <param name="typeName"></param>
        /// <param name="fontName"></param>
        /// <param name="textHeight"></param>
        /// <param name="textColor"></param>
        /// <param name="createNonExisting"></param>
        /// <returns></returns>
        public TextNoteType GetTextNoteType(Document document, string typeName, string fontName, double textHeight, int textColor, bool createNonExisting)
        {
            // ReSharper disable once ComplexConditionExpression
            TextNoteType textNoteType = null;
            var found = false;
            var collector = new FilteredElementCollector(document);
            var typeTab = collector.OfClass(typeof(TextNoteType)).Cast<TextNoteType>();

            IList<TextNoteType> foundItems = new List<TextNoteType>();
            IList<TextNoteType> allItems = new List<TextNoteType>();

            foreach (var type in typeTab)
            {
                // Same two-pass search as GetOrCreateTextNoteType, with the line colour added as a
                // criterion.
                var foundItem = string.IsNullOrEmpty(fontName);
                if (!foundItem)
                {
                    var parameterFontName = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_FONT);
                    if (parameterFontName != null)
                    {
                        foundItem = parameterFontName.AsString().ToLower() == fontName.ToLower();
                    }

                    if (foundItem)
                    {
                        var parameterFontBold = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_STYLE_BOLD);
                        if (parameterFontBold != null)
                        {
                            foundItem = parameterFontBold.AsInteger() == 0;
                        }
                    }

                    if (foundItem)
                    {
                        var parameterFontItalic = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_STYLE_ITALIC);
                        if (parameterFontItalic != null)
                        {
                            foundItem = parameterFontItalic.AsInteger() == 0;
                        }
                    }

                    if (foundItem)
                    {
                        var parameterFontUnderline = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_STYLE_UNDERLINE);
                        if (parameterFontUnderline != null)
                        {
                            foundItem = parameterFontUnderline.AsInteger() == 0;
                        }
                    }

                    if (foundItem)
                    {
                        // In the first pass a missing colour parameter leaves the type a
                        // candidate.
                        var parameterFontColor = parameterManager.GetParameter(type, GalritraBuiltInParameter.LINE_COLOR);
                        if (parameterFontColor != null)
                        {
                            foundItem = parameterFontColor.AsInteger() == textColor;
                        }
                    }
                }

                if (foundItem)
                {
                    foundItems.Add(type);
                }

                allItems.Add(type);
            }

            if (foundItems.Count == 0)
            {
                foundItems = allItems;
            }

            foreach (var type in foundItems)
            {
                var parameterFontHeight = parameterManager.GetParameter(type, GalritraBuiltInParameter.TEXT_SIZE);
                var parameterFontColor = parameterManager.GetParameter(type, GalritraBuiltInParameter.LINE_COLOR);
                // In the second pass the colour parameter must exist and equal textColor,
                // alongside the exact size match.
                if (parameterFontHeight == null ||
                    parameterFontHeight.AsDouble() != utilManager.Mm2F(textHeight) ||
                    parameterFontColor is not { } parameter ||
                    parameter.AsInteger() != textColor)
                {
                    continue;
                }

                textNoteType = type;
                found = true;
                break;
            }

            // ReSharper disable once InvertIf
            if (createNonExisting && !found && allItems.Count > 0 && allItems[0] != null)
            {
                typeName = !string.IsNullOrEmpty(fontName) ? textHeight.ToString().Replace(@",", @".") + @" mm " + fontName : textHeight.ToString().Replace(@",", @".") + @" mm";
                // The colour integer is appended to the generated name, e.g. "2.5 mm 255", so
                // types differing only in colour get distinct names.
                typeName = typeName + @" " + textColor;

                textNoteType = allItems.FirstOrDefault(item => item.Name.Equals(typeName));
                // ReSharper disable once InvertIf
                if (textNoteType == null)
                {
                    if (allItems[0].Duplicate(typeName) is TextNoteType newTextNoteType)
                    {
                        // The duplicate gets both the text size and the colour set; other
                        // properties come from the first type.
                        parameterManager.GetParameter(newTextNoteType, GalritraBuiltInParameter.TEXT_SIZE).Set(utilManager.Mm2F(textHeight));
                        // ReSharper disable once PossibleNullReferenceException
                        parameterManager.GetParameter(newTextNoteType, GalritraBuiltInParameter.LINE_COLOR).Set(textColor);
                        textNoteType = newTextNoteType;
                    }
                }
            }

            return textNoteType;
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="view"></param>
        /// <param name="text"></param>
        /// <param name="position"></param>
        /// <param name="xDirection"></param>
        /// <param name="normal"></param>
        /// <param name="textTypeName"></param>
        /// <param name="textNoteWidth"></param>
        /// <param name="textAlignFlags"></param>
        /// <returns></returns>
        private TextNote AddTextNoteByName(Document document, View view, string text, XYZ position, XYZ xDirection, XYZ normal, string textTypeName, double textNoteWidth, TextAlignFlags textAlignFlags)
        {
            // Clamps the width like AddTextNoteByType; any exception from the type lookup is
            // swallowed and the note is then created without an explicit type.
            textNoteWidth = Math.Max(textNoteWidth, 0.0d);
            TextNoteType textNoteType = null;
            try
            {
                textNoteType = GetTextNoteTypeByName(document, textTypeName);
            }
// ReSharper disable once EmptyGeneralCatchClause
            catch (Exception)
            {
            }

            return CreateTextNote(document, textNoteType, view, text, position, xDirection, normal, textNoteWidth, textAlignFlags);
        }

        /// <summary>
        /// Creates the note from options assembled here; document, view and text are used as given,
        /// and the caller needs an open transaction.
        /// </summary>
        private TextNote CreateTextNote(Document document, TextNoteType textNoteType, View view, string text, XYZ position, XYZ xDirection, XYZ normal, double textNoteWidth, TextAlignFlags textAlignFlags)
        {
            // ReSharper disable once ExpressionIsAlwaysNull
            TextNote textNote = null;

            var textNoteOptions = new TextNoteOptions();
            // Without a type the options keep their default type id.
            if (textNoteType != null)
            {
                textNoteOptions.TypeId = textNoteType.Id;
            }

            // Horizontal flags are checked right, left, center in that order, so the first set
            // flag wins and with none set the default alignment remains.
            if ((textAlignFlags & TextAlignFlags.TEF_ALIGN_RIGHT) == TextAlignFlags.TEF_ALIGN_RIGHT)
            {
                textNoteOptions.HorizontalAlignment = HorizontalTextAlignment.Right;
            }
            else if ((textAlignFlags & TextAlignFlags.TEF_ALIGN_LEFT) == TextAlignFlags.TEF_ALIGN_LEFT)
            {
                textNoteOptions.HorizontalAlignment = HorizontalTextAlignment.Left;
            }
            else if ((textAlignFlags & TextAlignFlags.TEF_ALIGN_CENTER) == TextAlignFlags.TEF_ALIGN_CENTER)
            {
                textNoteOptions.HorizontalAlignment = HorizontalTextAlignment.Center;
            }

            // Vertical flags follow the same rule in the order top, bottom, middle.
            if ((textAlignFlags & TextAlignFlags.TEF_ALIGN_TOP) == TextAlignFlags.TEF_ALIGN_TOP)
            {
                textNoteOptions.VerticalAlignment = VerticalTextAlignment.Top;
            }
            else if ((textAlignFlags & TextAlignFlags.TEF_ALIGN_BOTTOM) == TextAlignFlags.TEF_ALIGN_BOTTOM)
            {
                textNoteOptions.VerticalAlignment = VerticalTextAlignment.Bottom;
            }
            else if ((textAlignFlags & TextAlignFlags.TEF_ALIGN_MIDDLE) == TextAlignFlags.TEF_ALIGN_MIDDLE)
            {
                textNoteOptions.VerticalAlignment = VerticalTextAlignment.Middle;
            }

            textNoteOptions.KeepRotatedTextReadable = true;
            // Rotation is the angle measured on the plane with the given normal between xDirection
            // and the X axis; an xDirection equal to BasisX gives 0.
            textNoteOptions.Rotation = xDirection.AngleOnPlaneTo(XYZ.BasisX, normal);

            // A positive width uses the fixed-width overload; 0 lets the note size itself to its
            // text.
            if (textNoteWidth > 0.0d)
            {
                textNote = TextNote.Create(document, view.Id, position, textNoteWidth, text, textNoteOptions);
            }
            else
            {
                textNote = TextNote.Create(document, view.Id, position, text, textNoteOptions);
            }

            return textNote;
        }

        /// <summary>
        /// Turns widthDirection by the rotation that carries direction onto newDirection: with
        /// direction X, width Y and newDirection Y, the axis is X cross Y = Z, the angle 90
        /// degrees, and the result (-1,0,0).
        /// </summary>
        private XYZ NewWidthDirection(XYZ direction, XYZ widthDirection, XYZ newDirection)
        {
            XYZ result;
            // Parallel and anti-parallel cases are handled first because the cross product of
            // parallel vectors is zero and cannot serve as a rotation axis; the anti-parallel case
            // simply reverses the width.
            if (utilManager.IsCodirectionalTo(direction, newDirection))
            {
                result = widthDirection;
            }
            else if (utilManager.IsCodirectionalTo(direction, -newDirection))
            {
                result = -widthDirection;
            }
            else
            {
               var angle = newDirection.AngleTo(direction); // from 0 to PI
               // The rotation is about an axis through the origin, since only a direction vector
               // is transformed.
               result = Transform.CreateRotationAtPoint(direction.CrossProduct(newDirection), angle, XYZ.Zero).OfVector(widthDirection);
            }
            return result;
        }

        /// <summary>
        /// Moves one end of a line-located MEP curve: the start end when originalPoint matches it
        /// within EqualPointF, otherwise the far end.
        /// </summary>
        private void SetNewCurveEndPoint(MEPCurve mepCurve, XYZ originalPoint, XYZ newEndPoint)
        {
            if (mepCurve == null)
            {
                return;
            }

            if (!(mepCurve.Location is LocationCurve locationCurve))
            {
                return;
            }

            // Curves not located on a Line, such as arcs, are left unchanged.
            if (!(locationCurve.Curve is Line curveLocation))
            {
                return;
            }

            var origin = curveLocation.GetEndPoint(0);
            if (origin.DistanceTo(originalPoint) < utilManager.EqualPointF)
            {
                // ReSharper disable once PossibleNullReferenceException
                locationCurve.Curve = Line.CreateBound(newEndPoint, curveLocation.GetEndPoint(1));
            }
            else if (origin.DistanceTo(newEndPoint) > utilManager.EqualPointF)
            {
                // The far end is replaced only when the new point is away from the start point, so
                // Line.CreateBound never receives two coincident points.
                locationCurve.Curve = Line.CreateBound(origin, newEndPoint);
            }
        }

        #endregion
    }
}
