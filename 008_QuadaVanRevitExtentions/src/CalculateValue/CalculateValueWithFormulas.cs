using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Revit.DB;

using QuadaVan.ElementExtentions;
using QuadaVan.ElementUtils;
using QuadaVan.Revit.UnitUtilities;

namespace QuadaVan.Revit.Extentions.CalculateValue
{
    /// <summary>
    /// CalculateValue over the parameters of the given elements, with the formulas saved for the target parameter
    /// to choose from; a new formula used is added to them (UpdateFormulas).
    /// </summary>
    public class CalculateValueWithFormulas : CalculateValue
    {
        private readonly ParameterFormulas _savedFormulas;
        private readonly string _targetName;

        public CalculateValueWithFormulas(Document document, Dictionary<string, ParameterInfo> parameters, List<Element> elements,
            ParameterInfo target, ParameterFormulas formulas)
            : base(parameters.Keys.Select(x => new KeyValuePair<string, object>(x, parameters[x])).ToList(),
                  parameters.Keys.Select(x => elements.Select(e => ReadValue(e, x)).ToList()).ToList(),
                  target.StorageType)
        {
            _savedFormulas = formulas;
            _targetName = target.Name;
            ElementsAfterCalculation = elements;

            var comboBoxFormulas = new ComboBox { Dock = DockStyle.Top, DropDownStyle = ComboBoxStyle.DropDownList };
            if (formulas?.Formulas != null)
                comboBoxFormulas.Items.AddRange(formulas.Formulas.Cast<object>().ToArray());
            comboBoxFormulas.SelectedIndexChanged += (s, e) => _textBoxExpression.Text = comboBoxFormulas.SelectedItem as string ?? string.Empty;
            _textBoxExpression.Parent.Controls.Add(comboBoxFormulas);
        }

        /// <summary>
        /// Revit family used to check formulas; formulas are checked by calculating them here.
        /// </summary>
        public string PathForFormulaCheckFamily { get; set; }

        /// <summary>
        /// The elements the values are for, in their order.
        /// </summary>
        public List<Element> ElementsAfterCalculation { get; }

        /// <summary>
        /// The target's formulas with the one used, after OK.
        /// </summary>
        public ParameterFormulas FormulasForParameter { get; private set; }

        /// <summary>
        /// True when the formula used was not saved yet.
        /// </summary>
        public bool UpdateFormulas { get; private set; }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            base.OnFormClosing(e);
            if (e.Cancel || DialogResult != DialogResult.OK)
                return;
            string formula = _textBoxExpression.Text.Trim();
            FormulasForParameter = new ParameterFormulas
            {
                ParameterName = _savedFormulas?.ParameterName ?? _targetName,
                Formulas = new List<string>(_savedFormulas?.Formulas ?? new List<string>())
            };
            UpdateFormulas = !FormulasForParameter.Formulas.Contains(formula);
            if (UpdateFormulas)
                FormulasForParameter.Formulas.Add(formula);
        }

        /// <summary>
        /// The value of the element's (or its type's) parameter of that name: numbers in display units; null when
        /// it has none.
        /// </summary>
        private static object ReadValue(Element element, string name)
        {
            Parameter parameter = ParameterUtils.GetParameter(element, name) ?? ParameterUtils.GetParameter(ElementInfoUtils.GetObjectTypeAsElement(element, null), name);
            if (parameter == null)
                return null;
            return parameter.StorageType == StorageType.Double ? MyUnit.CovertFromApiWithRounding(parameter, false) : ParameterUtils.GetParameterValue(parameter);
        }
    }
}
