/*
 * Produces a quote's export XML. Depending on the caller, it either renders each drawing into its
 * dxf and bmp nodes or clears the serialized drawing primes. For injection, masters and line items
 * in the quote object are matched to XML nodes by the Guid in their id node, and additional
 * drawings are matched by name and section. Each drawing stream is rendered twice: once as DXF
 * text wrapped in CDATA, and once as a 100 by 100 bitmap encoded as base64. The serialized XML
 * must contain lineitemmasters, lineitems, id, dxf and bmp nodes where they are read; a missing
 * one leads to a NullReferenceException.
 */
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.Controls.RenderControl.DrawDXF;
using ZALDETIA.Controls.RenderControl.Primes;
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Globalization;
using System.IO;
using System.Xml;

namespace ZALDETIA.HelperClasses
{
    public static class QuoteExport
    {
        /// <summary>
        /// bIsTwoSteper is passed straight to the serializer. IncludeImages chooses between
        /// rendering drawings into the XML and blanking the serialized primes.
        /// </summary>
        public static string ExportQuote(ZALDETIA.CommonLibrary.Quotation.clsQuotation oQuote, bool bIsTwoSteper, bool IncludeImages)
        {
            string xmlQuote = oQuote.GetExportSerialization(bIsTwoSteper);
            if (IncludeImages)
            {
                xmlQuote = InjectImages(xmlQuote, oQuote);
            }
            else
            {
                xmlQuote = RemoveImages(xmlQuote);
            }
            return xmlQuote;
        }

        /// <summary>
        /// Empties the serializeddrawingprimes text on each line item master and each of its line
        /// items, leaving the elements in place.
        /// </summary>
        private static string RemoveImages(string sXML)
        {
            //build the XML Quote doc
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sXML);

            //reference for quick access to xml nodes
            XmlNode xmlNode;

            //get the main quote node
            XmlNode xmlQuote = xmlDoc.DocumentElement;
            IFormatProvider culture = CultureInfo.InvariantCulture;
            if (xmlQuote.Attributes.Count > 0)
            {
                xmlNode = xmlQuote.Attributes.GetNamedItem("CultureInfo");
                if (xmlNode != null)
                {
                    // set the culture
                    culture = new CultureInfo(xmlNode.Value, true);
                }
            }

            // Each master node must have a lineitems child; otherwise SelectSingleNode returns
            // null and the loop throws.
            foreach (XmlNode objlmData in xmlQuote.SelectSingleNode("lineitemmasters").ChildNodes)
            {
                foreach (XmlNode objLiData in objlmData.SelectSingleNode("lineitems").ChildNodes)
                {
                    xmlNode = objLiData.SelectSingleNode("serializeddrawingprimes");
                    if (xmlNode != null)
                    {
                        xmlNode.InnerText = "";
                    }
                }
                xmlNode = objlmData.SelectSingleNode("serializeddrawingprimes");
                if (xmlNode != null)
                {
                    xmlNode.InnerText = "";
                }
            }

            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// For each master and line item in the quote, finds the XML node whose id matches and
        /// fills its dxf and bmp nodes from the drawing stream. Items without drawing data keep
        /// whatever the serializer wrote.
        /// </summary>
        private static string InjectImages(string sXML, ZALDETIA.CommonLibrary.Quotation.clsQuotation oQuote)
        {

            //build the XML Quote doc
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.LoadXml(sXML);

            //reference for quick access to xml nodes
            XmlNode xmlNode;

            //get the main quote node
            XmlNode xmlQuote = xmlDoc.DocumentElement;
            IFormatProvider culture = CultureInfo.InvariantCulture;
            if (xmlQuote.Attributes.Count > 0)
            {
                xmlNode = xmlQuote.Attributes.GetNamedItem("CultureInfo");
                if (xmlNode != null)
                {
                    // set the culture
                    culture = new CultureInfo(xmlNode.Value, true);
                }
            }

            XmlNode xmlLIMList = xmlQuote.SelectSingleNode("lineitemmasters");

            foreach (clsLineItemMaster objLIMData in oQuote.LineItemMasters)
            {
                foreach (XmlNode objlmData in xmlLIMList.ChildNodes)
                {
                    xmlNode = objlmData.SelectSingleNode("id");
                    // The Guid is read from the id node's first attribute. A value that is not a
                    // Guid makes the constructor throw FormatException.
                    if (new Guid(GetAttrValue(xmlNode, 0)) == objLIMData.LineItemMasterID)
                    {
                        if (objLIMData.SerializedDrawingPrimesNative != null && objLIMData.SerializedDrawingPrimesNative.Length != 0)
                        {
                            objlmData.SelectSingleNode("dxf").InnerXml = GetDxfImage(objLIMData.SerializedDrawingPrimes);
                            objlmData.SelectSingleNode("bmp").InnerText = GetBmpImage(objLIMData.SerializedDrawingPrimes);
                        }

                        // Additional drawings are filled even when the master has no main drawing
                        // of its own.
                        InjectAdditionalDrawings(objlmData, objLIMData.AdditionalDrawings);

                        XmlNode xmlLIList = objlmData.SelectSingleNode("lineitems");

                        foreach (clsLineItem objLIData in objLIMData.LineItems)
                        {
                            foreach (XmlNode objLiData in xmlLIList.ChildNodes)
                            {
                                xmlNode = objLiData.SelectSingleNode("id");
                                if (new Guid(GetAttrValue(xmlNode, 0)) == objLIData.LineItemID)
                                {
                                    if (objLIData.SerializedDrawingPrimes != null && objLIData.SerializedDrawingPrimes.Length > 0)
                                    {
                                        objLiData.SelectSingleNode("dxf").InnerXml = GetDxfImage(objLIData.SerializedDrawingPrimes);
                                        objLiData.SelectSingleNode("bmp").InnerText = GetBmpImage(objLIData.SerializedDrawingPrimes);
                                    }
                                    InjectAdditionalDrawings(objLiData, objLIData.AdditionalDrawings);
                                    // Only the first node with a matching id is filled, and the
                                    // scan then moves on to the next line item.
                                    break;
                                }
                            }
                        }
                        // Stops scanning XML nodes once this master has been matched.
                        break;
                    }
                }
            }

            return xmlDoc.OuterXml;
        }

        /// <summary>
        /// Item returns null for an index beyond the last attribute, so reading Value then throws.
        /// </summary>
        private static string GetAttrValue(XmlNode node, int Count)
        {
            return node.Attributes.Item(Count).Value;
        }

        /// <summary>
        /// Returns null when the stream converts to no primes. Otherwise it returns a CDATA section
        /// meant for InnerXml, so the DXF text is embedded without XML escaping.
        /// </summary>
        private static string GetDxfImage(Stream primes)
        {
            string DxfImage = null;

            PrimeConverter pcon = new PrimeConverter();
            var primesFromStream = pcon.ConvertStreamToPrimes(primes);
            if (primesFromStream != null)
            {
                RenderDXF dxfRenderer = new RenderDXF(primesFromStream);
                // The renderer may return null even when the stream held primes; that case gets an
                // empty CDATA section instead.
                string dxfDrawing = dxfRenderer.DrawPrimesDXF();

                if (dxfDrawing != null)
                {
                    DxfImage = "<![CDATA[ " + dxfDrawing + " ]]>";
                }
                else
                {
                    //there was data in the drawing field, but nothing in the DXF field... put a CDATA tag so its encoding as a CDATA
                    DxfImage = "<![CDATA[ ]]>";
                }
            }
            return DxfImage;
        }

        /// <summary>
        /// Renders the primes onto a fixed 100 by 100 bitmap and returns its BMP-format bytes as
        /// base64 text for the bmp node.
        /// </summary>
        private static string GetBmpImage(Stream primes)
        {
            RenderDrawing renderControl = new RenderDrawing();

            //Create the destination Image
            Bitmap bmp = new Bitmap(100, 100);

            //Convert the DB data to Primes
            PrimeConverter pcon = new PrimeConverter();

            // The stream is converted to primes again here, separately from GetDxfImage.
            renderControl.PrimeContainers = pcon.ConvertStreamToPrimes(primes);

            renderControl.DrawOnMe(Graphics.FromImage(bmp), 100, 100, true, true);

            //convert the bitmap to a base64 string
            MemoryStream ms = new MemoryStream();
            bmp.Save(ms, ImageFormat.Bmp);
            return Convert.ToBase64String(ms.ToArray());
        }

        /// <summary>
        /// Fills dxf and bmp for each non-primary additional drawing node. It does nothing when the
        /// node, the drawing list or the AdditionalDrawings element is missing.
        /// </summary>
        private static void InjectAdditionalDrawings(XmlNode rootNode, LineItemDrawingList additionalDrawings)
        {
            if (rootNode == null || additionalDrawings == null || additionalDrawings.Count == 0)
            {
                return;
            }

            XmlNode xmlAdditionalDrawings = rootNode.SelectSingleNode("AdditionalDrawings");

            if (xmlAdditionalDrawings == null)
            {
                return;
            }

            foreach (XmlNode xmlDrawing in xmlAdditionalDrawings.ChildNodes)
            {
                // A Primary value that parses as true skips the node. A missing or unparseable
                // value counts as non-primary.
                if (bool.TryParse(xmlDrawing.SelectSingleNode("Primary")?.InnerText, out bool isPrimary) && isPrimary)
                {
                    continue;
                }

                var drawingName = xmlDrawing.SelectSingleNode("Name")?.InnerText;
                // A missing or non-numeric DrawingSection becomes -1, which matches only drawings
                // whose section is also -1.
                var drawingSection = int.TryParse(xmlDrawing.SelectSingleNode("DrawingSection")?.InnerText, out int section) ? section : -1;
                // The first drawing with the same name and section supplies the stream; if none
                // matches, the node is left unchanged.
                var objLiData = additionalDrawings.Find(x => x.Name == drawingName && x.DrawingSection == drawingSection);

                if (objLiData != null && objLiData.SerializedDrawingPrimes != null && objLiData.SerializedDrawingPrimes.Length > 0)
                {
                    xmlDrawing.SelectSingleNode("dxf").InnerXml = GetDxfImage(objLiData.SerializedDrawingPrimes);
                    xmlDrawing.SelectSingleNode("bmp").InnerText = GetBmpImage(objLiData.SerializedDrawingPrimes);
                }
            }
        }
    }
}
