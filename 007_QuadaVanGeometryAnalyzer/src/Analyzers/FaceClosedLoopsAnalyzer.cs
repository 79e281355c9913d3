/*
 * Collects the closed loops of one planar face. Each loop is stored as a pair of a
 * SimpleProfileModel and an AcPolygon built from the face's X and Y vectors. Analyze first adds
 * the face's inner loops. It then builds the face profile model from the frame vectors and adds
 * the virtual door loops that model computes along BottomToTop. Face and Vectors must be set
 * before Analyze runs. The class holds its results in the shared list and the FaceProfileModel
 * property.
 */
using System;
using System.Collections.Generic;
using Autodesk.Revit.DB;
using QuadaVan.ElementExtentions;
using QuadaVan.Geometry.DataClasses;
using QuadaVan.Geometry;
using QuadaVan.GeometryAnalyzer.ValueObjects;
using QuadaVan.Utilities;
using Autodesk.Revit.DB.Structure;

namespace QuadaVan.GeometryAnalyzer.Analyzers
{
    public class FaceClosedLoopsAnalyzer
    {
        protected PlanarFace _face;
        /// <summary>
        /// Created empty, so ClosedLoopsOfFace is never null. The getter hands out this same list,
        /// so callers can change it.
        /// </summary>
        protected List<Tuple<SimpleProfileModel, AcPolygon>> _closedLoopsOfFace = new List<Tuple<SimpleProfileModel, AcPolygon>>();
        /// <summary>
        /// Stays null until Analyze reaches the profile step or the setter assigns it.
        /// </summary>
        protected ProfileCurveModel faceProfileModel;
        protected FrameVectorBase _frameVectors;

        public List<Tuple<SimpleProfileModel, AcPolygon>> ClosedLoopsOfFace
        {
            get
            {
                return _closedLoopsOfFace;
            }
        }

        public PlanarFace Face
        {
            get
            {
                return _face;
            }
            set
            {
                _face = value;
            }
        }

        public FrameVectorBase Vectors
        {
            get
            {
                return _frameVectors;
            }
            set
            {
                _frameVectors = value;
            }
        }

        public ProfileCurveModel FaceProfileModel
        {
            get
            {
                return faceProfileModel;
            }
            set
            {
                faceProfileModel = value;
            }
        }

        public FaceClosedLoopsAnalyzer(PlanarFace face, FrameVectorBase frameVectors)
        {
            try
            {
                _face = face;
                _frameVectors = frameVectors;
            }
            catch { }
        }

        /// <summary>
        /// Appends to the existing list without clearing it, so a second call adds every loop
        /// again. Exceptions are swallowed. If _frameVectors is null, for example, the inner loops
        /// stay added, but no door loops follow and faceProfileModel keeps its old value.
        /// </summary>
        public virtual void Analyze()
        {
            try
            {
                if (_face != null)
                {
                    //1. Get Face's Inner Loops
                    foreach (var itemCL in _face.CalculateInnerLoopsFromFace())
                    {
                        _closedLoopsOfFace.Add(
                            new Tuple<SimpleProfileModel, AcPolygon>(
                                new SimpleProfileModel(
                                itemCL, null),
                                new AcPolygon(
                                    itemCL,
                                    _face.XVector,
                                    _face.YVector)
                                ));
                    }

                    // Must come before the door-loop step, which computes its loops from this
                    // model.
                    faceProfileModel = _face.GetFaceProfileModel(_frameVectors.LeftToRight, _frameVectors.BottomToTop);

                    //2. Add each Face's Opening Loop to FaceClosedLoopsAnalyzer's Current Level Closed Loops 
                    foreach (var l in faceProfileModel.CalculateDoorVirtualClosedLoops(_frameVectors.BottomToTop))
                    {
                        _closedLoopsOfFace.Add(
                            new Tuple<SimpleProfileModel, AcPolygon>(
                                new SimpleProfileModel(
                                l, null),
                                new AcPolygon(
                                    l,
                                    _face.XVector,
                                    _face.YVector)
                                ));
                    }
                }
            }
            catch { }
        }
    }
}
