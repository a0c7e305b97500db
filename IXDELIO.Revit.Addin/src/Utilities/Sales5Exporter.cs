/*
 * Writes a SALES005 product-data XML file with one ProductLine for each entry of a dictionary of
 * CAD family-type info. ExportData opens the writer and writes a fixed header: message fields, the
 * ETIM version and the datapool GLN. It then calls FillProductLine for each entry with a line
 * counter that starts at 1, and closes the root. FillProductLine builds a manufacturer product id
 * capped at 35 characters and writes descriptions tagged with the first language's code. It links
 * a PNG when one exists beside the output file, and turns EC- or MC-prefixed parameters into
 * classification characteristics. OutputPath and ErrorMessages are shared state that ExportData
 * sets before any line is filled.
 */
using Autodesk.Revit.Attributes;
using Autodesk.Revit.UI;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using IXDELIO.Models;
using System.IO;

namespace IXDELIO.Revit.Addin.Utilities
{
    /// <summary>
    /// Holds state across one export, so one instance should not run two exports at once.
    /// </summary>
    internal class Sales5Exporter
    {
        /// <summary>
        /// Replaced with an empty builder at the start of each ExportData call and filled when an
        /// "A"-type value fails its pattern check; it stays null until the first export, and
        /// callers read it after ExportData returns.
        /// </summary>
        public StringBuilder ErrorMessages { get; set; }

        /// <summary>
        /// Read by FillProductLine to find the Attachments folder, so it has to be assigned before
        /// any product line is written.
        /// </summary>
        private string OutputPath { get; set; }


        /// <summary>
        /// Returns the same path it was given; the dictionary's enumeration order decides each
        /// entry's LineNumber.
        /// </summary>
        public String ExportData(String outputPath, Dictionary<string, CADObjectInfo> familyTypeInfo) 
        {
            OutputPath = outputPath;
            // A fresh builder per call keeps errors from an earlier export out of this one.
            ErrorMessages = new StringBuilder();
            // Disposing the writer at the end of the using block flushes and closes the file after
            // the root element is ended.
            using (XmlWriter writer = XmlWriter.Create(outputPath))
            {
                writer.WriteStartDocument();

                // Child elements written later without a namespace are emitted unprefixed, so they
                // fall under this default namespace.
                writer.WriteStartElement("ProductData", "http://www.ketenstandaard.nl/productgegevens/SALES/005");
                // The xsi prefix is declared here so the schemaLocation attribute on the next line
                // can use it.
                writer.WriteAttributeString("xmlns", "xsi", null, "http://www.w3.org/2001/XMLSchema-instance");
                writer.WriteAttributeString("xsi", "schemaLocation", null, "http://www.ketenstandaard.nl/productgegevens/SALES/005 Productgegevens_SALES005.xsd");

                writer.WriteElementString("MessageNumber", "1");
                writer.WriteElementString("MutationCode", "4");
                // The message date comes from the local clock at export time.
                writer.WriteElementString("MessageDate", DateTime.Now.ToString("yyyy-MM-dd"));
                writer.WriteStartElement("ETIMVersion");
                writer.WriteElementString("VersionNumber", "ETIM-7.0");
                writer.WriteElementString("IssueDate", "2019-05-25");
                writer.WriteEndElement();

                writer.WriteStartElement("Datapool");
                writer.WriteElementString("GLN", "2220000101950");
                writer.WriteEndElement();

                // Line numbers are 1-based and follow the order in which the dictionary yields its
                // entries.
                int counter = 1;
                foreach (var cadObject in familyTypeInfo)
                {
                    FillProductLine(writer, counter, cadObject.Key, cadObject.Value);

                    counter++;
                }
                // Closes ProductData after every product line has been written.
                writer.WriteEndElement();
                writer.WriteEndDocument();
            }
            return outputPath;
        }

        /// <summary>
        /// Writes one complete ProductLine element; the caller must already have opened ProductData
        /// on the writer and set OutputPath.
        /// </summary>
        private void FillProductLine(XmlWriter xmlWriter, int lineNumber, string name, CADObjectInfo familyTypeInfo)
        {
            //ManufacturersProductIdentification + Manufacturer:
            CADObjectParameter mpIdProperty = familyTypeInfo.Parameters.FirstOrDefault(p => p.Name.Equals("UniqueIdentifier"));

            //ProductDescription:
            CADObjectParameter productModelDesp = familyTypeInfo.Parameters.FirstOrDefault(p => p.Name.Equals("uob_MC_description"));
            // Falls back to the short description when the MC description is missing or has an
            // empty value.
            if (productModelDesp == null || string.IsNullOrEmpty(productModelDesp.Value))
                productModelDesp = familyTypeInfo.Parameters.FirstOrDefault(p => p.Name.Equals("uob_prod_ShortDescription"));

            //Create Unique Model Id:
            var modelId = "UOB_" + familyTypeInfo.EtimClassCode + "_" + familyTypeInfo.ModelClassCode + "_";
            // The id is the prefix plus as much of the unique identifier as fits in 35 characters,
            // keeping its end; e.g. class codes "EC000001" and "MC000002" give a 22-character
            // prefix, so a 20-character identifier keeps only its last 13 characters (Substring(7,
            // 13)).
            if (modelId.Length + mpIdProperty.Value.Length <= 35)
                modelId += mpIdProperty.Value;
            else
                modelId += mpIdProperty.Value.Substring(mpIdProperty.Value.Length - (35 - modelId.Length), 35 - modelId.Length);


            xmlWriter.WriteStartElement("ProductLine");
            xmlWriter.WriteElementString("LineNumber", lineNumber.ToString());
            // Every product line gets this same fixed status code.
            xmlWriter.WriteElementString("StatusCode", "126");

            xmlWriter.WriteStartElement("ProductIdentification");
            xmlWriter.WriteStartElement("ManufacturersProductIdentification");
            xmlWriter.WriteElementString("ManufacturersProductId", modelId);
            xmlWriter.WriteStartElement("Manufacturer");
            xmlWriter.WriteElementString("GLN", "2220000101950");
            xmlWriter.WriteEndElement(); //Manufacturer
            xmlWriter.WriteEndElement(); //ManufacturersProductIdentification
            xmlWriter.WriteEndElement(); //ProductIdentification

            xmlWriter.WriteStartElement("ProductDescriptions"); //BRAND
            xmlWriter.WriteStartElement("Brand");
            xmlWriter.WriteElementString("Description", "UOB");
            // Each LanguageCode in the line is the first LanguageData entry's code in upper case.
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement(); //Brand

            xmlWriter.WriteStartElement("ProductModel");
            // A found description parameter gives its value cut to 35 characters, or "-" when that
            // value is empty; only when neither description parameter exists is the first
            // language's BaseFilename used, also cut to 35 characters. A 50-character description
            // keeps its first 35 characters.
            xmlWriter.WriteElementString("Description", productModelDesp != null ? (string.IsNullOrEmpty(productModelDesp.Value) ? "-" : productModelDesp.Value.Substring(0, productModelDesp.Value.Length < 35 ? productModelDesp.Value.Length : 35)) : (familyTypeInfo.LanguageData.FirstOrDefault().BaseFilename.Substring(0, familyTypeInfo.LanguageData.FirstOrDefault().BaseFilename.Length < 35 ? familyTypeInfo.LanguageData.FirstOrDefault().BaseFilename.Length : 35)));
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement(); //ProductModel

            xmlWriter.WriteStartElement("ProductVariation");
            xmlWriter.WriteElementString("Description", "Default");
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement(); //ProductVariation

            xmlWriter.WriteStartElement("ProductDescription");
            // The dictionary key is the product description, cut to 70 characters.
            xmlWriter.WriteElementString("Description", name.Substring(0, name.Length <= 70 ? name.Length : 70));
            xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
            xmlWriter.WriteEndElement(); //ProductDesription

            xmlWriter.WriteEndElement(); //ProductDescriptions

            #region //Product Attachments

            // With no output path there is no folder to look in, so no attachment is written.
            if (!string.IsNullOrEmpty(OutputPath))
            {
                var path = Path.GetDirectoryName(OutputPath);
                DirectoryInfo dirInfo = new DirectoryInfo(OutputPath);
                // The image is looked up as <output folder>/Attachments/<name>.png, with the name
                // passed through ReplaceIllegalFileNameChars; the Attachment element is written
                // only if that file exists, and its LocalLink is relative to the output file.
                var imageName = name.ReplaceIllegalFileNameChars() + ".png";
                if (File.Exists(Path.Combine(path, "Attachments", imageName)))
                {
                    xmlWriter.WriteStartElement("Attachment");
                    xmlWriter.WriteElementString("LocalLink", "Attachments/" + imageName);
                    xmlWriter.WriteElementString("Type", "PPI");
                    xmlWriter.WriteElementString("FileType", "image/png");
                    xmlWriter.WriteStartElement("AttachmentName");
                    xmlWriter.WriteElementString("Description", "Revit 3D Aanzicht");
                    xmlWriter.WriteElementString("LanguageCode", familyTypeInfo.LanguageData.FirstOrDefault().LanguageCode.ToUpperInvariant());
                    xmlWriter.WriteEndElement(); //AttachmentName
                    xmlWriter.WriteEndElement(); //Attachment
                }
            }
            #endregion
            #region Utilized Parameters
            // The classification block holds the ETIM product class, the modelling class at
            // version "1", then one characteristic element per usable parameter.
            xmlWriter.WriteStartElement("ProductclassificationETIM");
            xmlWriter.WriteStartElement("ProductClass");
            xmlWriter.WriteElementString("InternationalProductClassCode", familyTypeInfo.EtimClassCode);
            xmlWriter.WriteEndElement(); //producClass

            //Model class
            xmlWriter.WriteStartElement("ModellingClass");
            xmlWriter.WriteElementString("Code", familyTypeInfo.ModelClassCode);
            xmlWriter.WriteElementString("Version", "1");
            xmlWriter.WriteEndElement();
            // Names already handled, whether written directly or taken up as a duplicate or range
            // part, are recorded here so later iterations skip them.
            var usedParameters = new List<string>();

            foreach (var parameter in familyTypeInfo.Parameters)
            {
                if (usedParameters.Contains(parameter.Name))
                    continue;
                usedParameters.Add(parameter.Name);

                var key = new[] { "_" };
                // A name such as "MC_EF000040_0_code_Min" splits into ["MC", "EF000040", "0",
                // "code", "Min"]: the characteristic code sits at index 1 and the port code at
                // index 2.
                var parameterDetails = parameter.Name.Split(key, StringSplitOptions.None);

                if (parameterDetails.Length < 3)// Must be en EC_EV0000000_0_code
                {
                    //Possibly "Query", "Unit", ...
                    continue;
                }
                // The prefix check ignores case, so "ec_" and "mc_" names are accepted too.
                if (!(parameterDetails[0].Equals("EC", StringComparison.InvariantCultureIgnoreCase) || parameterDetails[0].Equals("MC", StringComparison.InvariantCultureIgnoreCase)))
                {
                    //Possibly "Query", "Unit", ...
                    continue;
                }
                //Lijsten Eigenschap: Is het zelfde port en zelfde uitwisselingscode
                //correction: dubbele lijst eigenschappen. pak mc_ prefix.
                //check duplicate list parameters to apply the MC instead of EC preference
                CADObjectParameter productClassificationCharacteristic = parameter;
                if (!string.IsNullOrEmpty(parameterDetails[2]))
                {
                    // Duplicate resolution runs only when the port part parses to the integer 0;
                    // other ports, or non-numeric ones, keep the loop's parameter.
                    if (int.TryParse(parameterDetails[2], out int portCode) && portCode == 0)
                    {
                        // Collects every EC_ or MC_ parameter with the same characteristic code on
                        // port 0, in any letter case.
                        var dupParams = familyTypeInfo.Parameters.Where(param => 
                            param.Name.StartsWith(string.Format("EC_{0}_{1}_", parameterDetails[1], portCode), StringComparison.OrdinalIgnoreCase) ||
                            param.Name.StartsWith(string.Format("MC_{0}_{1}_", parameterDetails[1], portCode), StringComparison.OrdinalIgnoreCase));

                        // With more than one such parameter, the first MC_ one becomes the
                        // characteristic and its split name replaces parameterDetails. All of them
                        // are marked used so they are not written again. If none starts with MC_,
                        // the current parameter stays.
                        if (dupParams.Count() > 1)
                        {
                            var first = false;
                            foreach (var dup in dupParams)
                            {
                                if (!first && dup.Name.StartsWith("MC_", StringComparison.OrdinalIgnoreCase))
                                {
                                    productClassificationCharacteristic = dup;
                                    first = true;
                                    parameterDetails = dup.Name.Split(key, StringSplitOptions.None);
                                }
                                if (!usedParameters.Contains(dup.Name))
                                {
                                    usedParameters.Add(dup.Name);
                                }
                            }
                        }

                    }
                }


                // Parameters with an empty value produce no characteristic element at all.
                if (productClassificationCharacteristic != null && !string.IsNullOrEmpty(productClassificationCharacteristic.Value))
                {
                    xmlWriter.WriteStartElement("ProductClassificationCharacteristic");
                    // These come from parameterDetails, which may now hold the MC duplicate's name
                    // parts.
                    xmlWriter.WriteElementString("PortCode", parameterDetails[2]);
                    //Uitwisselingscode
                    xmlWriter.WriteElementString("InternationalCharacteristicCode", parameterDetails[1]);

                    // The value type is read from the loop's parameter even when an MC duplicate
                    // supplies the value.
                    switch (parameter.ValueType)
                    {
                        //Lijst-Controle: Value begint met EV en eindigt met 6 cijfers
                        case "A":
                            // The regex is anchored only at the end, so the trimmed value must end
                            // in EV followed by one to six digits. On a mismatch the
                            // characteristic element is still written without a value, and an
                            // error line is added.
                            if (Regex.IsMatch(productClassificationCharacteristic.Value.Trim(), @"EV[0-9]{1,6}$"))
                                xmlWriter.WriteElementString("InternationalCharacteristicCodeValue", productClassificationCharacteristic.Value.Trim());
                            else
                                ErrorMessages.AppendLine($"Error setting parameter for {name}, pattern wasn't matched. ParameterName: {productClassificationCharacteristic.Name} Value: { productClassificationCharacteristic.Value}");
                            break;
                        //ETIM numerieke Controle: Vier ranges 
                        case "N":
                            //PortCode 0, Inhoud NumberedValue
                            if (parameterDetails.Length == 5)
                            {
                                // A five-part name whose last part ends in Min, Max, X, Y or Z is
                                // treated as one member of a range or coordinate group.
                                if (parameterDetails[4].EndsWith("Min", StringComparison.OrdinalIgnoreCase) ||
                                        parameterDetails[4].EndsWith("Max", StringComparison.OrdinalIgnoreCase) ||
                                        parameterDetails[4].EndsWith("X", StringComparison.OrdinalIgnoreCase) ||
                                        parameterDetails[4].EndsWith("Y", StringComparison.OrdinalIgnoreCase)||
                                        parameterDetails[4].EndsWith("Z", StringComparison.OrdinalIgnoreCase))
                                {
                                    // Group members share the first four name parts (a
                                    // case-sensitive prefix match), and their values have commas
                                    // turned into dots.
                                    var rangeParameters = familyTypeInfo.Parameters.Where(parameterToCheck =>
                                        parameterToCheck.Name.StartsWith(parameterDetails[0] + "_" + parameterDetails[1] + "_" + parameterDetails[2] + "_" + parameterDetails[3]))
                                    .Select(match => new { Name = match.Name, Value = match.Value?.Replace(",", ".") });

                                    //Kan zowel Richting als CharacteristicLowerValue zijn. 

                                    string[] extensions = new[] { "_Min", "_Max", "_X", "_Y", "_Z" };

                                    // Elements appear in the fixed order Min, Max, X, Y, Z,
                                    // whichever member triggered the group. For example,
                                    // "EC_EF000040_0_code_Min" with a matching "_Max" sibling
                                    // writes LowerValue and then UpperValue in a single
                                    // characteristic.
                                    for (int p = 0; p < extensions.Length; p++)
                                    {
                                        string suffix = extensions[p];
                                        var parameterMatch = rangeParameters.FirstOrDefault(param => param.Name.EndsWith(suffix, StringComparison.OrdinalIgnoreCase));

                                        if (parameterMatch != null)
                                        {
                                            // A member with a null value writes nothing but is
                                            // still marked used below.
                                            if (parameterMatch.Value != null)
                                            {
                                                switch (suffix)
                                                {
                                                    case "_Min":
                                                        xmlWriter.WriteElementString("CharacteristicLowerValue", parameterMatch.Value);
                                                        break;
                                                    case "_Max":
                                                        xmlWriter.WriteElementString("CharacteristicUpperValue", parameterMatch.Value);
                                                        break;
                                                    case "_X":
                                                        xmlWriter.WriteElementString("XCoordinate", parameterMatch.Value);
                                                        break;
                                                    case "_Y":
                                                        xmlWriter.WriteElementString("YCoordinate", parameterMatch.Value);
                                                        break;
                                                    case "_Z":
                                                        xmlWriter.WriteElementString("ZCoordinate", parameterMatch.Value);
                                                        break;
                                                }
                                            }
                                            //correction: dubbele lijst eigenschappen. pak mc_ prefix.
                                            if (!productClassificationCharacteristic.Name.Equals(parameterMatch.Name))
                                            {
                                                // Marking sibling members used stops them from later
                                                // producing characteristic elements of their own.
                                                usedParameters.Add(parameterMatch.Name);
                                            }
                                        }
                                    }
                                }
                                else
                                {
                                    // Non-range numeric values are written with a comma changed to
                                    // a dot, e.g. "2,5" becomes "2.5".
                                    xmlWriter.WriteElementString("NumericalValue", productClassificationCharacteristic.Value.Replace(",", "."));
                                }

                            }
                            else
                            {
                                //PortCode 0, Inhoud NumberedValue
                                xmlWriter.WriteElementString("NumericalValue", productClassificationCharacteristic.Value.Replace(",", "."));
                            }

                            break;
                        //Logische Controle Format Ja/Nee
                        case "L":
                            // The logical value is written exactly as stored, with no conversion.
                            xmlWriter.WriteElementString("LogicalValue", productClassificationCharacteristic.Value);
                            break;
                        // Any other value type leaves the characteristic with only its port and
                        // characteristic code.
                        default:
                            break;
                    }
                    xmlWriter.WriteEndElement(); // Classification Caharacters
                }
            }

            // Closes ProductclassificationETIM once all parameters have been processed.
            xmlWriter.WriteEndElement(); //ETIM
            #endregion

            // Closes this entry's ProductLine, so the next call starts a new sibling under
            // ProductData.
            xmlWriter.WriteEndElement(); //ProductLine
        }
    }
}
