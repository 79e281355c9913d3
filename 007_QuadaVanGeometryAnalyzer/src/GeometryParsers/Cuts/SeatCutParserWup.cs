/*
 * Picks the seat-cut parser from the number of cut faces. Two faces use SeatCutParserBTL over
 * GeneralSeatCutParser when any face is parallel to the cut position, and BirdMouthCutWUP when
 * none is. Three faces always use SeatCutParserBTL. If that returns nothing, the cut position is
 * replaced by the one CheckIfCutGoesThrough reports, and the same choice is tried once more. Any
 * other face count or an exception gives an empty list.
 */
using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.GeometryAnalyzer.Models;
using QuadaVan.Utilities;
using System.Collections.Generic;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts
{
	//   Seat Cut Parser 
	//  -----------------------------------------------------------------------
	public class SeatCutParserWup : ICutParser
	{
		public List<ICut> Calculate(IParsedBeam beam, CutInfo cut)
		{
			try
			{
				var returnList = new List<ICut>();

				if (cut.CutFaces.Count == 2)
				{
					if (CutInfo.IsAnyCutFaceParallelToCutPosition(beam, cut))
					{
						var newCalculator = new SeatCutParserBTL(new GeneralSeatCutParser(GeneralSeatCutParser.CenterFaceByPerpendcularFace));
						returnList = newCalculator.Calculate(beam, cut);
					}
					else
					{
						var newCalculator = new BirdMouthCutWUP();
						returnList = newCalculator.Calculate(beam, cut);
					}
				}
				else if (cut.CutFaces.Count == 3)
				{
					var newCalculator = new SeatCutParserBTL(new GeneralSeatCutParser(GeneralSeatCutParser.CenterFaceByPerpendcularFace));
					returnList = newCalculator.Calculate(beam, cut);
				}



				// A null result from an inner parser also counts as empty and triggers the retry.
				if (CollectionUtils.IsNullOrEmptyIList(returnList))
				{
					var originalPosition = cut.Position;
					var newPosition = cut.Position;

					// The retry only happens when the through-check yields a position different
					// from the current one.
					if (CutInfo.CheckIfCutGoesThrough(cut, ref newPosition) && newPosition != originalPosition)
					{
						// The cut is changed in place; the new position stays on the cut whenever
						// one of the branches below runs, even if it returns no cuts.
						cut.Position = newPosition;

						if (cut.CutFaces.Count == 2)
						{
							if (CutInfo.IsAnyCutFaceParallelToCutPosition(beam, cut))
							{
								var newCalculator = new SeatCutParserBTL(new GeneralSeatCutParser(GeneralSeatCutParser.CenterFaceByPerpendcularFace));
								return newCalculator.Calculate(beam, cut);
							}
							else
							{
								var newCalculator = new BirdMouthCutWUP();
								return newCalculator.Calculate(beam, cut);
							}
						}
						else if (cut.CutFaces.Count == 3)
						{
							var newCalculator = new SeatCutParserBTL(new GeneralSeatCutParser(GeneralSeatCutParser.CenterFaceByPerpendcularFace));
							return newCalculator.Calculate(beam, cut);
						}
						else
						{
							// Restores the position only when the face count fits neither branch.
							cut.Position = originalPosition;
						}
					}
				}
				else
				{
					return returnList;
				}
			}
			catch
			{
				// ignored
			}

			// If Failed!
			return new List<ICut>();
		}
	}
}
