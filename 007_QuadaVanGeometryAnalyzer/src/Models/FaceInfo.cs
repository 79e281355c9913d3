/*
 * Wraps one Revit face together with its owning element, solid, instance and link transforms, an
 * optional reference and normal override, and a lazily cached edge list, and adds static helpers
 * that build, match, filter and order such wrappers. Factory methods walk element geometry, bare
 * solids or host-object layer references and produce FaceInfo lists. Search methods then relate
 * those lists by stable reference, shared edges, edge curves or shared points, and the GUID field
 * serves as wrapper identity so that a face is not matched to itself. Left/right helpers combine
 * GetConnectionEdge, FindEdgeCurve and the face normals to decide which of two connected faces
 * lies on which side of their shared edge. Geometry-dependent members read F, so F must be set
 * before they are used.
 */
using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Geometry;
using QuadaVan.Utilities;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using Autodesk.Revit.ApplicationServices;
using Autodesk.Revit.DB;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.Linq;

namespace QuadaVan.GeometryAnalyzer.Models
{
    public class FaceInfo
    {
        /// <summary>
        /// Filled only by the two constructors that receive an element; it holds the reference's
        /// stable representation string against that element's document, and stays null when it is
        /// built any other way.
        /// </summary>
        private string _stableReprezentationGuid;
        /// <summary>
        /// Explicit reference; while it is null the R getter falls back to the face's own Reference
        /// instead.
        /// </summary>
        private Reference _r;
        /// <summary>
        /// Optional normal override; while null, N recomputes the normal from F on every read.
        /// </summary>
        public XYZ _n;
        /// <summary>
        /// Lazy cache for F's edges, filled on the first EdgesAll read and reused after that.
        /// </summary>
        private List<Edge> _edgesAll;

        public string StableReprezentationGuid { get => _stableReprezentationGuid; set => _stableReprezentationGuid = value; }
        public Face F { get; set; }
        /// <summary>
        /// GetFacesAll sets this to the GeometryInstance transform for faces found inside an
        /// instance; no getter in this class applies it.
        /// </summary>
        public Transform T { get; set; }
        /// <summary>
        /// When non-null, the face counts as linked and C maps the face center through it; N, P and
        /// EdgesAll ignore it.
        /// </summary>
        public Transform TLinked { get; set; }
        public bool IsLinked
        {
            get
            {
                return this.TLinked != null;
            }
        }
        public FrameVectorBase FaceVectors { get; set; }
        public Element E { get; set; }
        public Solid S { get; set; }
        /// <summary>
        /// Returns the explicitly set reference first, then F.Reference, and null when neither is
        /// available.
        /// </summary>
        public Reference R
        {
            get
            {
                if (_r == null)
                {
                    if (F != null)
                    {
                        return F.Reference;
                    }
                    return null;
                }
                return _r;
            }
            set => _r = value;
        }
        /// <summary>
        /// Returns the override when one is set; otherwise it reads F.GetNormal() without applying
        /// T or TLinked, so F must be non-null.
        /// </summary>
        public XYZ N
        {
            get
            {
                if (_n != null)
                {
                    return _n;
                }
                return F.GetNormal();
            }
            set => _n = value;
        }
        /// <summary>
        /// The center gets only TLinked applied, never T; a null center from GetFaceCenter is
        /// passed through unchanged.
        /// </summary>
        public XYZ C
        {
            get
            {
                var center = F.GetFaceCenter();
                if (center != null && TLinked != null)
                {
                    center = TLinked.OfPoint(center);
                }
                return center;
            }
        }
        /// <summary>
        /// Built from N and the untransformed face origin, so for a linked face this plane and
        /// PlaneByCenter can lie in different positions.
        /// </summary>
        public Plane P
        {
            get
            {
                return PlaneUtils.NewPlane(this.N, this.F.GetNotTransformedOrigin());
            }
        }
        /// <summary>
        /// Uses the TLinked-mapped center, unlike P.
        /// </summary>
        public Plane PlaneByCenter
        {
            get
            {
                return PlaneUtils.NewPlane(this.N, this.C);
            }
        }
        /// <summary>
        /// Assigning a list replaces the cache, and assigning null makes the next read fetch the
        /// edges from F again.
        /// </summary>
        public List<Edge> EdgesAll
        {
            get
            {
                if (_edgesAll == null)
                {
                    _edgesAll = this.F.GetEdges();
                }
                return _edgesAll;
            }
            set
            {
                this._edgesAll = value;
            }
        }

        /// <summary>
        /// Holds joined-face entries that FindJoindedFaceByEdgeCurve searches; it starts empty, not
        /// null.
        /// </summary>
        private List<JoinedFacesInfo> _joinedFaces = new List<JoinedFacesInfo>();
        public List<JoinedFacesInfo> JoinedFaces { get => _joinedFaces; set => _joinedFaces = value; }

        /// <summary>
        /// Unique Face ID.
        /// </summary>
        public string GUID = Guid.NewGuid().ToString();
        /// <summary>
        /// Used with object initializers by the GetFacesAll factories; leaves the stable
        /// representation and reference override null.
        /// </summary>
        public FaceInfo()
        {
        }

        /// <summary>
        /// The stable representation is computed only when element, face and face reference are all
        /// present; T is stored but not applied to any geometry here.
        /// </summary>
        public FaceInfo(Face f, Element e, Solid s, Transform t)
        {
            this.F = f;
            this.E = e;
            if (e != null && f != null && f.Reference != null)
            {
                _stableReprezentationGuid = f.Reference.ConvertToStableRepresentation(e.Document);
            }
            this.S = s;
            this.T = t;
        }

        /// <summary>
        /// r is converted against e.Document, so e must be non-null whenever r is; with a null r
        /// the stable representation stays null and R falls back to F.Reference.
        /// </summary>
        public FaceInfo(Face f, Reference r, Element e)
        {
            this.F = f;
            this.E = e;
            if (r != null)
            {
                _stableReprezentationGuid = r.ConvertToStableRepresentation(e.Document);
            }
            this.R = r;
        }

        /// <summary>
        /// Computes no stable representation, so StableReprezentationGuid stays null for faces
        /// built this way; a non-null tLinked makes IsLinked true.
        /// </summary>
        public FaceInfo(Face f, Reference r, Element e, Transform tLinked)
        {
            this.F = f;
            this.E = e;
            this.R = r;
            this.TLinked = tLinked;
        }


        /// <summary>
        /// Returns the per-instance GUID, so two wrappers of the same face print differently.
        /// </summary>
        public override string ToString()
        {
            return this.GUID;
        }
        #region Search Methods

        /// <summary>
        /// Two checks in order: identical stable representation strings in doc, else both an
        /// almost-equal normal and an almost-equal untransformed origin. Any exception, such as a
        /// face without a reference, gives false, as does a null F on either side.
        /// </summary>
        internal bool IsEqualTo(FaceInfo x, Document doc)
        {
            try
            {
                if (this.F != null && x.F != null)
                {
                    if (this.F.Reference.ConvertToStableRepresentation(doc) ==
                        x.F.Reference.ConvertToStableRepresentation(doc))
                    {
                        return true;
                    }
                    else
                    {
                        if (this.F.GetNormal().IsAlmostEqualTo(x.F.GetNormal()) &&
                            this.F.GetNotTransformedOrigin().IsAlmostEqualTo(x.F.GetNotTransformedOrigin()))
                        {
                            return true;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
            }

            return false;
        }

        /// <summary>
        /// Unlike the FaceInfo overload, this one has no geometric fallback; only equal stable
        /// representation strings count.
        /// </summary>
        internal bool IsEqualTo(Face f, Document doc)
        {
            try
            {
                if (this.F != null && f != null)
                {
                    if (this.F.Reference.ConvertToStableRepresentation(doc) ==
                        f.Reference.ConvertToStableRepresentation(doc))
                    {
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Strict match: an edge must coincide with the curve in either direction within 0.0001.
        /// </summary>
        public bool ContainsEdgeCurve(Curve e)
        {
            try
            {
                return this.EdgesAll.Any(xe => xe.AsCurve().IsCurvesEqualAnyDirection(e, 0.0001));
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Looser than ContainsEdgeCurve: it is enough for one curve to lie on the other within
        /// 0.001, so a shorter segment on a longer edge also matches.
        /// </summary>
        public bool IsOnAyEdgeCurve(Curve e)
        {
            try
            {
                return this.EdgesAll.Any(xe => xe.AsCurve().IsOnCurve(e, 0.001)
                || e.IsOnCurve(xe.AsCurve(), 0.001));
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Tries the strict match and both containment tests per edge, in EdgesAll order, and
        /// returns this face's own edge curve rather than the argument; null when nothing matches
        /// or on error.
        /// </summary>
        public Curve FindEdgeCurve(Curve e)
        {
            try
            {
                var edge = EdgesAll.Find(xe => xe.AsCurve().IsCurvesEqualAnyDirection(e, 0.0001)
                || xe.AsCurve().IsOnCurve(e, 0.001)
                || e.IsOnCurve(xe.AsCurve(), 0.001));
                if (edge != null)
                {
                    return edge.AsCurve();
                }
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Checks for at least one EdgeUtils.IsEqual edge shared with any listed face; there is no
        /// GUID check here, unlike IsConnectedToFace.
        /// </summary>
        public static bool IsConnectedToFaces(FaceInfo faceInfo, List<FaceInfo> faces)
        {
            try
            {
                return faceInfo.EdgesAll.Any(x => faces.Any(fi => fi.EdgesAll.Any(fie => EdgeUtils.IsEqual(x, fie))));
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// The GUID check stops a wrapper from being reported as connected to itself; the
        /// shared-edge test is delegated to the ref overload.
        /// </summary>
        public static bool IsConnectedToFace(FaceInfo faceMain, FaceInfo face)
        {
            try
            {
                if (faceMain.GUID != face.GUID)
                {
                    Edge connEdge = null;
                    return IsConnectedToFace(faceMain, face, ref connEdge);
                }
            }
            catch
            {
            }
            return false;
        }

        /// <summary>
        /// Bez ohledu na hrany. Napříč všechymi face.
        /// Zda faceMain sdílí aspoň jeden konec (bod nebo více) s ostatními face. Pak je dle metody connected.
        /// </summary>
        /// <param name="faceMain"></param>
        /// <param name="face"></param>
        /// <returns></returns>
        public static bool IsConnectedToFaceAtleastByOnePoint(FaceInfo faceMain, FaceInfo face)
        {
            // Compares every edge point of both faces pairwise within 0.0001, so faces touching
            // only at a corner count as connected; there is no GUID check, and any error returns
            // false.
            try
            {
                var pointsFaceMain = faceMain.F.GetPointsOfFaceEadges();
                var points = face.F.GetPointsOfFaceEadges();
                return pointsFaceMain.Any(x => points.Any(fie => x.IsTwoPointsEqualByDoubleComparison(fie, 0.0001)));
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// connectionEdge becomes the first edge of faceMain that equals some edge of face, or
        /// null; if an exception occurs during the search, it keeps the value the caller passed in.
        /// </summary>
        public static bool IsConnectedToFace(FaceInfo faceMain, FaceInfo face, ref Edge connectionEdge)
        {
            try
            {
                connectionEdge = faceMain.EdgesAll.Find(x => face.EdgesAll.Find(fie => EdgeUtils.IsEqual(x, fie)) != null);
                return connectionEdge != null;
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Returns the first face in list order that shares an edge with face; the face itself is
        /// skipped by the GUID check inside IsConnectedToFace.
        /// </summary>
        public static FaceInfo FindConnectedFace(FaceInfo face, List<FaceInfo> faces)
        {
            try
            {
                return faces.Find(f => FaceInfo.IsConnectedToFace(f, face));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Same edge search as the ref overload of IsConnectedToFace, but without a GUID check, and
        /// it returns the edge taken from faceMain.
        /// </summary>
        public static Edge GetConnectionEdge(FaceInfo faceMain, FaceInfo face)
        {
            try
            {
                return faceMain.EdgesAll.Find(x => face.EdgesAll.Find(fie => EdgeUtils.IsEqual(x, fie)) != null);
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        #endregion Search Methods

        /// <summary>
        /// Collects faces from top-level solids and from solids inside GeometryInstances; only the
        /// latter receive T, set to the instance transform. Any optional transform is applied to
        /// the whole geometry element before the walk, and a null geometry element yields an empty
        /// list.
        /// </summary>
        public static List<FaceInfo> GetFacesAll(Element e, Transform transforGeometryElement = null, ViewDetailLevel viewDetailLevel = ViewDetailLevel.Fine)
        {
            var faces = new List<FaceInfo>();
            var geomElement = GeometryObjectUtils.GetGeometryElement(e, null, true, false,
                viewDetailLevel);
            if (geomElement != null)
            {
                if (transforGeometryElement != null)
                {
                    // The transformed geometry replaces the original for everything below, so
                    // every face and solid found is in the transformed position.
                    geomElement = geomElement.GetTransformed(transforGeometryElement);
                }
                foreach (GeometryObject geomObj in geomElement)
                {
                    if (geomObj != null && geomObj is Solid)
                    {
                        var solid = geomObj as Solid;
                        if (solid != null && solid.Faces != null)
                        {
                            var faceIterator = solid.Faces.ForwardIterator();
                            while (faceIterator.MoveNext())
                            {
                                if (faceIterator.Current != null && faceIterator.Current is Face)
                                {
                                    var face = faceIterator.Current as Face;
                                    if (face != null)
                                    {
                                        faces.Add(new FaceInfo()
                                        {
                                            F = face,
                                            E = e,
                                            S = solid
                                        });
                                    }
                                }
                            }
                        }
                    }
                    // Handled independently of the Solid branch above, so any geometry object is
                    // tested against both kinds.
                    if (geomObj != null && geomObj is GeometryInstance)
                    {
                        // Only solids one level inside the instance are read; nested instances
                        // inside it are not walked.
                        var geoInstGeomElement = GeometryObjectUtils.GetInstanceGeometryElementFromGeometryInstance(geomObj);
                        if (geoInstGeomElement != null)
                        {
                            foreach (GeometryObject geomObjIns in geoInstGeomElement)
                            {
                                if (geomObjIns != null && geomObjIns is Solid)
                                {
                                    var solid = geomObjIns as Solid;
                                    if (solid != null && solid.Faces != null)
                                    {
                                        var faceIterator = solid.Faces.ForwardIterator();
                                        while (faceIterator.MoveNext())
                                        {
                                            if (faceIterator.Current != null && faceIterator.Current is Face)
                                            {
                                                var face = faceIterator.Current as Face;
                                                if (face != null)
                                                {
                                                    faces.Add(new FaceInfo()
                                                    {
                                                        F = face,
                                                        E = e,
                                                        S = solid,
                                                        T = (geomObj as GeometryInstance).Transform,
                                                    });
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return faces;
        }

        /// <summary>
        /// Get all Faces in Element List solids (Naper i z vanutych elementu.)
        /// </summary>
        /// <param name="solids"></param>
        /// <returns></returns>
        public static List<FaceInfo> GetFacesAll(List<Solid> solids)
        {
            // Wrappers get F and S only: E is null, so there is no stable representation. A null
            // or empty list yields an empty result.
            var faces = new List<FaceInfo>();
            if (!solids.IsNullOrEmptyIList())
            {
                foreach (var solid in solids)
                {
                    if (solid != null && solid.Faces != null)
                    {
                        var faceIterator = solid.Faces.ForwardIterator();
                        while (faceIterator.MoveNext())
                        {
                            if (faceIterator.Current != null && faceIterator.Current is Face)
                            {
                                var face = faceIterator.Current as Face;
                                if (face != null)
                                {
                                    faces.Add(new FaceInfo()
                                    {
                                        F = face,
                                        S = solid
                                    });
                                }
                            }
                        }
                    }
                }
            }
            return faces;
        }

        /// <summary>
        /// Find Faces only paralel to search Direction and to negate too
        /// </summary>
        /// <param name="searchDirection"></param>
        /// <param name="allFaces"></param>
        /// <returns></returns>
        public static List<FaceInfo> FindFacesByDirectionAndNegate(XYZ searchDirection, Transform t, List<FaceInfo> allFaces)
        {
            // Accepts faces whose normal, as returned by GetNormal(t, false), is almost equal to
            // the search direction or to its negation, so opposite faces such as both sides of a
            // slab are both returned. On error the result is empty.
            var ret = new List<FaceInfo>();
            try
            {
                // When t is given, the search direction is mapped by t's inverse before the
                // comparison, instead of mapping every face normal.
                if (t != null)
                {
                    searchDirection = t.Inverse.OfVector(searchDirection);
                }

                // The lambda below captures this copy together with its negation.
                var searchDirectionTMP = searchDirection;
                var searchDirectionNegate = searchDirectionTMP.Negate();
                ret = allFaces.FindAll(x => x.F.GetNormal(t, false).IsAlmostEqualTo(searchDirectionTMP)
                ||  x.F.GetNormal(t, false).IsAlmostEqualTo(searchDirectionNegate));
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// Find Faces only paralel to search Direction
        /// </summary>
        /// <param name="searchDirection"></param>
        /// <param name="allFaces"></param>
        /// <returns></returns>
        public static List<FaceInfo> FindFacesByDirection(XYZ searchDirection, Transform t, List<FaceInfo> allFaces)
        {
            // Same as FindFacesByDirectionAndNegate, but only the exact direction matches, not its
            // negation; errors give an empty list.
            var ret = new List<FaceInfo>();
            try
            {
                var searchDirectionTMP = searchDirection;
                if (t != null)
                {
                    searchDirectionTMP = t.Inverse.OfVector(searchDirectionTMP);
                }
                ret = allFaces.FindAll(x => x.F.GetNormal(t, false).IsAlmostEqualTo(searchDirectionTMP));
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// Order Face by smallest distance from face's center to position start point + direction * extend_distance().
        /// </summary>
        /// <param name="faces"></param>
        /// <param name="startPoint"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static List<FaceInfo> OrderFacesByDirectionByFaceCenter(List<FaceInfo> faces, XYZ startPoint, XYZ direction, Transform t = null)
        {
            // Each face center is projected onto the infinite line through startPoint along
            // direction, and faces are sorted by their distance to a point 1,000,000 direction
            // lengths ahead. Example: start at the origin, direction (1,0,0), centers at x=2 and
            // x=5 give distances 999998 and 999995, so the x=5 face comes first, and the farthest
            // face along the direction leads. On error the input order is returned.
            try
            {
                var tstLine = LineUtils.NewLineUnbound(startPoint, direction);
                var tstP = startPoint + direction * 1000000;
                if (t == null)
                {
                    faces = faces.OrderBy(x => tstLine.GetPointProjected(x.F.GetFaceCenter()).DistanceTo(tstP)).ToList();
                }
                else
                {
                    // With t given, the centers are mapped through t before projection, while
                    // startPoint and direction are used as given.
                    faces = faces.OrderBy(x => tstLine.GetPointProjected(t.OfPoint(x.F.GetFaceCenter())).DistanceTo(tstP)).ToList();
                }
            }
            catch (Exception ex)
            {
            }
            return faces;
        }

        /// <summary>
        /// Order Face by smallest distance from face's center to position start point + negated direction * extend_distance().
        /// </summary>
        /// <param name="faces"></param>
        /// <param name="startPoint"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        public static List<FaceInfo> OrderFacesByDirectionByFaceCenterCorrect(List<FaceInfo> faces, XYZ startPoint, XYZ direction, Transform t = null)
        {
            // The reference point sits 1,000,000 lengths behind the start, so the order is
            // reversed relative to OrderFacesByDirectionByFaceCenter. Example: with the origin,
            // direction (1,0,0) and centers at x=2 and x=5, the distances are 1000002 and 1000005,
            // so the x=2 face comes first and the nearest face along the direction leads.
            try
            {
                var tstLine = LineUtils.NewLineUnbound(startPoint, direction);
                var tstP = startPoint + direction.Negate() * 1000000;
                if (t == null)
                {
                    faces = faces.OrderBy(x => tstLine.GetPointProjected(x.F.GetFaceCenter()).DistanceTo(tstP)).ToList();
                }
                else
                {
                    faces = faces.OrderBy(x => tstLine.GetPointProjected(t.OfPoint(x.F.GetFaceCenter())).DistanceTo(tstP)).ToList();
                }
            }
            catch (Exception ex)
            {
            }
            return faces;
        }

        /// <summary>
        /// Skips the face whose GUID equals excludeGuid, usually the face that owns e, and returns
        /// the first other face with an equal edge; null when none matches or on error.
        /// </summary>
        public static FaceInfo FindConnectedFaceInfo(Edge e, string excludeGuid, List<FaceInfo> allFaces)
        {
            FaceInfo ret = null;
            try
            {
                ret = allFaces.Where(x => x.GUID != excludeGuid &&
                         x.EdgesAll.Any(xe => xe.IsEqual(e))).FirstOrDefault();
            }
            catch (Exception ex)
            {
            }
            return ret;
        }

        /// <summary>
        /// Find Face containing edge e
        /// </summary>
        /// <param name="allFaces"></param>
        /// <param name="e"></param>
        /// <returns></returns>
        public static FaceInfo FindFaceByEdge(List<FaceInfo> allFaces, Edge e)
        {
            try
            {
                // Returns the first match in list order, with no exclusion, so the face that owns
                // e is itself a valid result.
                return allFaces.Find(x => x.EdgesAll.Any(xe => xe.IsEqual(e)));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// Find Face containing at least One Edge of All edge
        /// </summary>
        /// <param name="allFaces"></param>
        /// <param name="edges"></param>
        /// <returns></returns>
        public static FaceInfo FindFaceByAnyEdge(List<FaceInfo> allFaces, List<Edge> edges)
        {
            try
            {
                // Returns the first face, in list order, that has an edge equal to any of the
                // given edges.
                return allFaces.Find(x => edges.Any(edge => x.EdgesAll.Any(xe => xe.IsEqual(edge))));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public static FaceInfo FindFaceByEdgeCurve(List<FaceInfo> allFaces, Curve e)
        {
            try
            {
                // Uses the strict any-direction curve match within 0.0001, without the containment
                // tests used by FindEdgeCurve.
                return allFaces.Find(x => x.EdgesAll.Any(xe => xe.AsCurve().
                IsCurvesEqualAnyDirection(e, 0.0001)));
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        /// <summary>
        /// loopEdges is assigned only when the extracted edges form a closed loop; otherwise the
        /// caller's list is left as it was.
        /// </summary>
        public static bool IsClosedLoopOnMainFace(FaceInfo mainFace,
            List<FaceInfo> faces, ref List<Edge> loopEdges)
        {
            try
            {
                if (mainFace != null)
                {
                    var edges = ExtractEagesOnFace(mainFace, faces);
                    if (!edges.IsNullOrEmptyIList() && EdgeUtils.CheckIfLoopIsClosed(edges))
                    {
                        loopEdges = edges;
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Same test without returning the edges; a null mainFace or any other error ends in false.
        /// </summary>
        public static bool IsClosedLoopOnMainFace(FaceInfo mainFace,
            List<FaceInfo> faces)
        {
            try
            {
                var edges = ExtractEagesOnFace(mainFace, faces);
                if (!edges.IsNullOrEmptyIList() && EdgeUtils.CheckIfLoopIsClosed(edges))
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
            }
            return false;
        }

        /// <summary>
        /// Vsechny edges pro vsechny faces, ktere jsou na mainFace 
        /// </summary>
        /// <param name="mainFace"></param>
        /// <param name="faces"></param>
        /// <returns></returns>
        public static List<Edge> ExtractEagesOnFace(FaceInfo mainFace,
            List<FaceInfo> faces)
        {
            // Gathers every edge of the listed faces that equals an edge of mainFace, keeping only
            // the first of equal edges, so the returned Edge objects come from the listed faces,
            // not from mainFace.
            List<Edge> edges = new List<Edge>();
            foreach (var face in faces)
            {
                var edgesF = face.EdgesAll.FindAll(e => mainFace.EdgesAll.Any(me => me.IsEqual(e)));
                if (!edgesF.IsNullOrEmptyIList())
                {
                    foreach (var e in edgesF)
                    {
                        if (!edges.Any(x => x.IsEqual(e)))
                        {
                            edges.Add(e);
                        }
                    }
                }
            }
            return edges;
        }

        /// <summary>
        /// Zda ploche na styk jsou perpendikularni.
        /// </summary>
        /// <param name="cutFaces"></param>
        /// <returns></returns>
        public static bool CheckIfConnectedFacesArePerpendicular(List<FaceInfo> cutFaces)
        {
            // Every ordered pair of distinct, edge-sharing faces must meet at an angle of π/2
            // between their normals; pairs that share no edge are ignored. A null or empty list
            // gives false, while a list with no connected pairs gives true.
            if (!cutFaces.IsNullOrEmptyIList())
            {
                foreach (var fi in cutFaces)
                {
                    foreach (var fi2 in cutFaces)
                    {
                        if (fi.GUID != fi2.GUID && IsConnectedToFace(fi, fi2) && !AngleUtils.GetRealAngle(fi.N,fi2.N).
                            IsDoublesEqual(Math.PI / 2))
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            return false;
        }

        public FaceInfo FindJoindedFaceByEdgeCurve(Curve c)
        {
            try
            {
                // Returns the JoinedFace of the first entry whose JointEdge coincides with c in
                // either direction within 0.0001; null when none matches or on error.
                return this._joinedFaces.Where(x => x.JointEdge.AsCurve().
                IsCurvesEqualAnyDirection(c, 0.0001)).Select(x => x.JoinedFace).FirstOrDefault();
            }
            catch (Exception ex)
            {
            }
            return null;
        }

        public static void DefineLeftRightFaceByConnectionCurvesPositiveDirection(FaceInfo faceI, FaceInfo connectedFI, Curve c, ref FaceInfo leftFace, ref FaceInfo rightFace)
        {
            // a1 and a2 are reordered below so that a1 is the start of the curve along its
            // positive direction.
            var a1 = CurveUtils.GetEndPoint(c, 0);
            var a2 = CurveUtils.GetEndPoint(c, 1);
            var curveDirection = c.GetVectorOfCurveByToPositiveDirection();
            // Swaps the end points only when the curve's own direction differs from its positive
            // direction.
            if (!c.GetVectorOfCurve().IsAlmostEqualTo(curveDirection))
            {
                var aa = a1;
                a1 = a2;
                a2 = aa;
            }
            var nI = faceI.N;
            var facePointI = faceI.F.GetNotTransformedOrigin();
            // Each side test places the face normal at a1 and asks whether it lies to the left of
            // the curve direction with respect to BasisZ.
            var sideI = VectorUtils.isOnTheLeft(null, a1, curveDirection, XYZ.BasisZ, a1 + nI);

            var nConnI = connectedFI.N;
            var facePointConnI = connectedFI.F.GetNotTransformedOrigin();
            var sideConnI = VectorUtils.isOnTheLeft(null, a1, curveDirection, XYZ.BasisZ, a1 + nConnI);

            // Faces are assigned only when the two normals lie on opposite sides; in every other
            // case, including undecided results, leftFace and rightFace keep their incoming
            // values.
            if (sideI == TriState.True && sideConnI == TriState.False)
            {
                leftFace = faceI;
                rightFace = connectedFI;
            }
            else
            {
                if (sideI == TriState.False && sideConnI == TriState.True)
                {
                    leftFace = connectedFI;
                    rightFace = faceI;
                }
            }
        }

        /// <summary>
        /// Get all planar faces in HostObject (Wall for example)
        /// </summary>
        /// <param name="ho"></param>
        /// <param name="layerType"></param>
        /// <returns></returns>
        public static List<FaceInfo> GetPlanarFacesInfo(HostObject ho, LayerType layerType)
        {
            // Returns null when the host has no references of this layer type or when an exception
            // occurs, and an empty list when no reference resolves to a PlanarFace; each wrapper
            // keeps its reference and stable representation.
            List<FaceInfo> retFaces = null;
            try
            {
                var faceReferences = ho.GetFaceReferences(layerType);
                if (faceReferences != null && faceReferences.Count > 0)
                {
                    retFaces = new List<FaceInfo>();
                    foreach (var r in faceReferences)
                    {
                        var gObject = ho.GetGeometryObjectFromReference(r);
                        if (gObject is PlanarFace)
                        {
                            retFaces.Add(new FaceInfo(gObject as Face, r, ho));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                retFaces = null;
            }
            return retFaces;
        }

        public static List<XYZ> CollectAllCutFacesPoints(List<FaceInfo> faces)
        {
            var ret = new List<XYZ>();
            // Points from all faces are appended in order with no de-duplication, so corners
            // shared by adjacent faces appear once per face.
            foreach (var fc in faces)
            {
                var facePoints = fc.F.GetPointsOfFaceEadges();
                if (!facePoints.IsNullOrEmptyIList())
                {
                    ret.AddRange(facePoints);
                }
            }
            return ret;
        }
        /// <summary>
        /// Define rightDir
        /// </summary>
        /// <param name="slopeVector"></param>
        /// <param name="rightDir"></param>
        public void DefineSlopeAndRightDirectionVectorsByFacePlaneAndBasisZ(out XYZ slopeVector, out XYZ rightDir)
        {
            // Both outputs start as null and stay null unless both plane intersections below
            // exist.
            rightDir = null;
            slopeVector = null;
            var facePoints = EdgesAll.GetPoints().GetDistinctPoints();
            // Extreme face points along +Z and -Z define two horizontal planes.
            var highestPoint = facePoints.FindPoint(XYZ.BasisZ);
            var lowestPoint = facePoints.FindPoint(XYZ.BasisZ.Negate());
            var planeHigh = PlaneUtils.NewPlane(XYZ.BasisZ, highestPoint);
            var planeLow = PlaneUtils.NewPlane(XYZ.BasisZ, lowestPoint);
            // As named here, lowerLine lies at the height of the highest point and upperLine at
            // the height of the lowest point; each is where the face plane P crosses that
            // horizontal plane.
            var lowerLine = this.P.PlanePlaneIntersection(planeHigh);
            var upperLine = this.P.PlanePlaneIntersection(planeLow);
            if (lowerLine != null && upperLine != null)
            {
                var highestPointProjected = upperLine.GetPointProjected(highestPoint);
                // The slope vector joins the highest point to its projection on the line at the
                // lowest height.
                slopeVector = highestPoint.GetVector(highestPointProjected);

                var facePointsProjected = new List<XYZ>();
                facePoints.ForEach(x => facePointsProjected.Add(lowerLine.GetPointProjected(x)));
                // After projection onto one horizontal line, the first and last points after
                // sorting are the extreme ends of the face across the slope, and their span gives
                // the right direction.
                facePointsProjected = facePointsProjected.SortPointsInDirection(lowerLine.Direction);
                var lowY = facePointsProjected.FirstOrDefault();
                var highY = facePointsProjected.LastOrDefault();
                var righDirLine = LineUtils.NewLineBound(lowY, highY);

                rightDir = righDirLine.GetVectorOfCurveByToPositiveDirection();
            }
        }

        public void DefineRightDirectionVectorByFacePlaneAndSlopeDirection(XYZ slopeDirection, out XYZ rightDir)
        {
            // rightDir stays null unless the intersection below exists.
            rightDir = null;
            var facePoints = EdgesAll.GetPoints().GetDistinctPoints();
            // The extreme face point along slopeDirection defines a plane perpendicular to that
            // direction, which is then crossed with the face plane.
            var point = facePoints.FindPoint(slopeDirection);
            var  plane = PlaneUtils.NewPlane(slopeDirection, point);
            var lowerLine = this.P.PlanePlaneIntersection(plane);
            if (lowerLine != null)
            {
                var facePointsProjected = new List<XYZ>();
                ///Convert face points Projected to lower line.
                facePoints.ForEach(x => facePointsProjected.Add(lowerLine.GetPointProjected(x)));
                facePointsProjected = facePointsProjected.SortPointsInDirection(lowerLine.Direction);
                var lowY = facePointsProjected.FirstOrDefault();
                var highY = facePointsProjected.LastOrDefault();
                var righDirLine = LineUtils.NewLineBound(lowY, highY);
                // The line between the outermost projected points gives the right direction,
                // normalized by GetVectorOfCurveByToPositiveDirection.
                rightDir = righDirLine.GetVectorOfCurveByToPositiveDirection();
            }
        }

        /// <summary>
        /// Filter out faces that are made from different materils as the element itself.
        /// </summary>
        /// <param name="element"></param>
        /// <param name="faces"></param>
        public void FilterOutByMaterial(Element element, ref List<FaceInfo> faces)
        {
            // Walls are left unfiltered, and faces is also left as given when the element reports
            // no materials. Otherwise the list is replaced by faces whose face material matches
            // one of the element's materials, while faces with no material or a material lookup
            // error are dropped.
            if (!(element is Wall))
            {
                var facesMatSel = new List<FaceInfo>();
                var materialIds = new Dictionary<int, Material>();
                var selectedMaterilas = element.GetMaterials();
                if (!selectedMaterilas.IsNullOrEmptyIList())
                {
                    foreach (var f in faces)
                    {
                        try
                        {
                            Material mat = element.Document.GetFaceMaterial(f.F);
                            if (mat != null)
                            {
                                if (!materialIds.ContainsKey(mat.Id.IntegerValue))
                                {
                                    materialIds.Add(mat.Id.IntegerValue, mat);
                                }
                                if (selectedMaterilas.Count > 0)
                                {
                                    if (selectedMaterilas.Any(x => x.Id == mat.Id))
                                    {
                                        facesMatSel.Add(f);
                                    }
                                }
                                else
                                {
                                    facesMatSel.Add(f);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                        }
                    }
                    faces = facesMatSel;
                }
            }
        }

        public List<Edge> ExtractEagesOnPlane(Plane p)
        {
            // Keeps only the edges whose curve lies entirely on p.
            var edgesOnPlane = EdgesAll.FindAll(e => p.IsCurveOnPlaneEntirely(e.AsCurve()));
            return edgesOnPlane;
        }

        /// <summary>
        /// Get defined genarator line (for Slope as first argument)
        /// 
        /// Kde fi2 musi byt zvlaste definována jako connected Face.
        /// 
        /// Podle angle on normal se definuje spravna normala. Obrací se todle !
        /// </summary>
        /// <returns></returns>
        public static void GetAndDefineLeftRightFaceAndVector(XYZ vectorBy, XYZ angleOnNormal, 
            ref FaceInfo fiL, ref FaceInfo fiR, ref XYZ vL, ref XYZ vR, double shortCurveTolerance)
        {
            // Nejdrive podle connection curve se urci vL s vR a fiR,fiL
            GetVectorsOnConnectedFaces(fiL, fiR, ref vL, ref vR, shortCurveTolerance);
            // Podle generatoru se zda vL a vR jsou vlevo a tou stranou se vezme smer.+Definice fi.
            GetAndDefineLeftRightFaceAndVector(vectorBy, angleOnNormal,
            ref fiL, ref fiR, ref vL, ref vR);
        }

        /// <summary>
        /// Swaps left and right faces and vectors when vL is not on the left of vectorBy with respect to angleOnNormal.
        /// </summary>
        /// <returns></returns>
        public static void GetAndDefineLeftRightFaceAndVector(XYZ vectorBy, XYZ angleOnNormal,
            ref FaceInfo fiL, ref FaceInfo fiR, ref XYZ vL, ref XYZ vR)
        {
            // Vectors and faces are swapped together so that each vector stays paired with its
            // face; nothing changes when either vector is null.
            if (
           vL != null && vR != null 
              && !VectorUtils.isOnTheLeftByCrossProduct(vL, vectorBy, angleOnNormal))
            {
                var vLT = vL;
                vL = vR;
                vR = vLT;

                var fLT = fiL;
                fiL = fiR;
                fiR = fLT;
            }
        }

        public static void GetVectorsOnConnectedFaces(FaceInfo fi1, FaceInfo fi2, ref XYZ v1,
            ref XYZ v2, double shortCurveTolerance)
        {
            // Both outputs are reset first, so they stay null when the faces share no edge or the
            // shared edge is not a straight line.
            v1 = null;
            v2 = null;
            try
            {
                // The connection edge is taken from fi1's edges, by EdgeUtils.IsEqual against
                // fi2's edges.
                Edge connEdge = GetConnectionEdge(fi1, fi2);
                if (connEdge != null && connEdge.AsCurve() is Line)
                {
                    var connCurve = connEdge.AsCurve();
                    var connCurveMiddle = connCurve.GetMiddlePointOfCurve();
                    // This plane is perpendicular to the edge at its midpoint; crossing it with a
                    // plane along each face normal gives, for each face, a line that runs
                    // perpendicular to the edge.
                    var connCurvePlane = PlaneUtils.NewPlane(connCurve.GetVectorOfCurveByToPositiveDirection(), connCurveMiddle);
                    var planeFi = PlaneUtils.NewPlane(fi1.N, connCurveMiddle);
                    var planeConFi = PlaneUtils.NewPlane(fi2.N, connCurveMiddle);
                    var connLineFi = connCurvePlane.PlanePlaneIntersection(planeFi);
                    var connLineConFi = connCurvePlane.PlanePlaneIntersection(planeConFi);

                    // Each face's own matching edge curve supplies the start point; if
                    // FindEdgeCurve returns null, the exception is caught, which can leave v1 set
                    // while v2 stays null.
                    var fiEdgeCurve = fi1.FindEdgeCurve(connCurve);
                    v1 = FaceUtils.GetVectorToFaceInsideFromPointAndLine(fiEdgeCurve.GetMiddlePointOfCurve(),
                        connLineFi, fi1.F, shortCurveTolerance);

                    var connFiEdgeCurve = fi2.FindEdgeCurve(connCurve);
                    v2 = FaceUtils.GetVectorToFaceInsideFromPointAndLine(connFiEdgeCurve.GetMiddlePointOfCurve(),
                        connLineConFi, fi2.F, shortCurveTolerance);
                }
            }
            catch (Exception ex)
            {
            }
        }
    }
}
