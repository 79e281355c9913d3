using System.Collections.Generic;

using QuadaVan.GeometryAnalyzer.GeometryParsers.BeamParsers.Interfaces;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsRecognizer;
using QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutTypes;
using QuadaVan.Utilities;

namespace QuadaVan.GeometryAnalyzer.GeometryParsers.Cuts.CutsParser
{
    public class ChainedCutsParser : IChainedCutsParser
    {
        /// <summary>
        /// Список анализируемых вырезов
        /// </summary>
        public List<ICut> Cuts { get; set; }
        /// <summary>
        /// Инклюзив ИЛИ тип парсера, объединяет в себе парсеры родственных вырезов
        /// </summary>
        public IChainedCutParser ParserRules { get; set; }
        /// <summary>
        /// Распознавание вырезов в балке и определение их взаимного сочетания
        /// </summary>
        /// <param name="beamM">Обработанная балка</param>
        /// <returns>Реальный список найденных вырезов</returns>
        public List<ICut> AnalyzeBeamForCuts(IParsedBeam beamM)
        {
            // Cuts is replaced on every call, so a list returned by an earlier call is not altered
            // by a later one.
            Cuts = new List<ICut>();
            if (beamM != null && !CollectionUtils.IsNullOrEmptyIList(beamM.Cuts))
            {
                // Results are appended in the order of beamM.Cuts. ParserRules must be set
                // beforehand. Calculate must not return null, since AddRange throws on a null
                // collection.
                beamM.Cuts.ForEach(x => Cuts.AddRange(ParserRules.Calculate(beamM, x)));
            }
            return Cuts;
        }
    }
}
