using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.Xml;

namespace ZALDETIA.FENMEROConnectivityTests
{
    /// <summary>
    /// Native image diagnostic: for each brand of the newest catalogue version, loads the catalogue
    /// assemblies its version XML names (Assembly attributes) and lists whether they load.
    /// </summary>
    public class FormNativeImageLoadingTest : Form
    {
        public FormNativeImageLoadingTest(string PKVersionXML, Dictionary<int, string> BrandsAndNames)
        {
            this.Text = "Native Image Loading Test";
            this.ClientSize = new Size(500, 300);
            ListView lv = new ListView { Dock = DockStyle.Fill, View = System.Windows.Forms.View.Details, FullRowSelect = true };
            lv.Columns.Add("Brand / assembly", 300);
            lv.Columns.Add("Result", 180);
            foreach (KeyValuePair<int, string> brand in BrandsAndNames)
            {
                // Brand rows carry an empty Result column and are not tied to the assembly rows
                // below.
                lv.Items.Add(new ListViewItem(new[] { brand.Key + " " + brand.Value, string.Empty }));
            }
            if (!string.IsNullOrEmpty(PKVersionXML))
            {
                XmlDocument oDoc = new XmlDocument();
                // Malformed XML throws out of the constructor.
                oDoc.LoadXml(PKVersionXML);
                // Every Assembly attribute at any depth is tried, in document order. A null or
                // empty XML lists only the brands.
                foreach (XmlAttribute a in oDoc.SelectNodes("//@Assembly"))
                {
                    string sResult;
                    try
                    {
                        // The attribute is taken as an assembly display name. An assembly loaded
                        // here stays in the process after the form closes.
                        System.Reflection.Assembly.Load(a.Value);
                        sResult = "Loaded";
                    }
                    catch (Exception ex)
                    {
                        // Only the exception's type name is shown, not its message.
                        sResult = ex.GetType().Name;
                    }
                    lv.Items.Add(new ListViewItem(new[] { a.Value, sResult }));
                }
            }
            this.Controls.Add(lv);
        }
    }
}
