/*
 * Supplies the comparer choices offered for three kinds of value: numeric, text and yes/no. Each
 * call builds a new list of new comparer instances, so a caller can change the returned list
 * without affecting the lists returned to other callers. All three lists include the two
 * parameter-existence checks.
 */
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.BooleanComparers;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.DoubleComparers;
using QuadaVan.Common.Filtering.Implementations.CriteriaComparers.StringComparers;
using QuadaVan.Common.Filtering.Interfaces;
using System.Collections.Generic;

namespace QuadaVan.Common.Filtering.Implementations.CriteriaComparers
{
    public class CriteriaProvider
    {
        /// <summary>
        /// The numeric list holds the existence and non-existence checks first, then equality,
        /// inequality and the four ordering comparers. Order is kept as written, so a caller that
        /// takes the first entry gets the existence check.
        /// </summary>
        public static List<ICriteriaComparer<object>> GetAllDoubleCriteriaComparers()
        {
            return new List<ICriteriaComparer<object>>()
            {
                new ParameterNotNullCriteriaComparer(),
                new ParameterNullCriteriaComparer(),
                new IsDoubleEqual(),
                new IsDoubleNotEqual(),
                new IsDoubleLess(),
                new IsDoubleLessOrEquals(),
                new IsDoubleGreater(),
                new IsDoubleGreaterOrEqauls()
            };
        }

        /// <summary>
        /// The text list holds the existence checks, then equals, begins, contains and ends, each
        /// followed by its negation. Every one of these text comparers lower-cases both sides, and
        /// IsStringNotEmpty is not included.
        /// </summary>
        public static List<ICriteriaComparer<object>> GetAllStringCriteriaComparers()
        {
            return new List<ICriteriaComparer<object>>()
            {
                new ParameterNotNullCriteriaComparer(),
                new ParameterNullCriteriaComparer(),
                new IsStringEqual(),
                new IsStringNotEqual(),
                new IsStringBeginsWith(),
                new IsStringDoesNotBeginsWith(),
                new IsStringContains(),
                new IsStringDoesNotContains(),
                new IsStringEndsWith(),
                new IsStringDoesNotEndsWith()
            };
        }

        /// <summary>
        /// Unlike the other two lists, this one puts BooleanYes and BooleanNo ahead of the
        /// existence checks, so a caller taking the first entry gets BooleanYes.
        /// </summary>
        public static List<ICriteriaComparer<object>> GetAllYesNoCriterias()
        {
            return new List<ICriteriaComparer<object>>()
            {
                new BooleanYes(),
                new BooleanNo(),
                new ParameterNotNullCriteriaComparer(),
                new ParameterNullCriteriaComparer()
            };
        }
    }
}
