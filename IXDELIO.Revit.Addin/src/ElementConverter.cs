/*
 * Turns Revit elements into CADProduct objects while driving a WinForms progress bar, then reports
 * any elements that could not be converted in one warning box. Only family instances convert. For
 * each one, the data stored on its symbol as JSON, or a filter result built from the symbol when
 * nothing is stored, supplies the candidate products. One product is picked for the element and
 * its properties are refreshed from the instance. Failed elements are listed by family, type name
 * and id.
 */
using Autodesk.Revit.DB;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using IXDELIO.Models;

namespace IXDELIO.Revit.Addin
{
    /// <summary>
    /// Provides logic to convert Element to CAD Product with Properties.
    /// </summary>
    internal class ElementConverter
    {
        /// <summary>
        /// Converts a IEnumerable of Revit Element to a List of CADProducts
        /// </summary>
        /// <param name="elements">The elements.</param>
        /// <param name="progressBar">The progress bar.</param>
        /// <returns></returns>
        public IEnumerable<CADProduct> ConvertToCADProducts(IEnumerable<Element> elements, ProgressBar progressBar)
        {
            string errors = string.Empty;
            List<CADProduct> products = new List<CADProduct>();

            int count = 1;
            progressBar.Maximum = 100;
            // Each element advances the bar by an equal share of 100; Math.Max keeps an empty
            // sequence from dividing by zero. With 3 elements the width is 33.33, giving values
            // 33, 67 and 100.
            double widthOfSegment = 100.0 / Math.Max(1, elements.Count());
            // Shows the first segment before any element is processed.
            progressBar.Value = (int)Math.Round(count * widthOfSegment);
            foreach (Element element in elements)
            {
                CADProduct product = ConvertToCADProduct(element);
                if (product != null)
                {
                    products.Add(product);
                }
                else
                {
                    string name = GetName(element);
                    // Adds a comma separator only between names, never before the first one.
                    errors += errors.Length > 0 ? ", " : String.Empty;
                    errors += name;
                }
                // Uses count before incrementing, so the last element sets the bar to exactly 100.
                progressBar.Value = (int)Math.Round(count * widthOfSegment);
                count++;
                // Lets the form repaint the bar while the loop runs on the UI thread.
                System.Windows.Forms.Application.DoEvents();
            }

            if (!String.IsNullOrEmpty(errors))
            {
                MessageBox.Show(String.Format(Properties.Resources.ElementConvertorErrors, errors), Properties.Resources.Application_Title, MessageBoxButtons.OK, MessageBoxIcon.Warning);

            }
            return products;
        }

        /// <summary>
        /// Converts the element to CAD Product.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        public CADProduct ConvertToCADProduct(Element element)
        {
            if (element is FamilyInstance familyInstance)
            {
                ExtensibleStorageHelper helper = new ExtensibleStorageHelper();
                string storedData = helper.GetIXDELIOData(familyInstance.Symbol);
                // Stored JSON on the symbol takes precedence over building a new filter result.
                CADFilterResult filterResult = !String.IsNullOrEmpty(storedData) ? JsonConvert.DeserializeObject<CADFilterResult>(storedData) : IXDELIOAddInUtilities.CreateCADFilterResultForFamilySymbol(familyInstance.Symbol);
                if (filterResult == null) { return null; }
                CADProduct product = IXDELIOAddInUtilities.GetCADProduct(element, filterResult.CADProducts);
                product.Properties = IXDELIOAddInUtilities.UpdatePropertiesForValidationWithValuesFromFamily(familyInstance, product.Properties);
                // Ties the product back to this instance's element id.
                product.Id = familyInstance.Id.ToString();
                return product;
            }
            return null;
        }


        /// <summary>
        /// Gets the name.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <returns></returns>
        private string GetName(Element element)
        {
            FamilyInstance familyInstance = element as FamilyInstance;
            if (familyInstance != null)
            {
                // Produces text such as "Door_Single (123)".
                return familyInstance.Symbol.FamilyName + "_" + familyInstance.Symbol.Name + " (" + element.Id.IntegerValue.ToString() + ")";
            }
            // Elements that are not family instances are named by their id alone.
            return element.Id.IntegerValue.ToString();
        }



    }

}
