using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.IDataAccess;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.User;
using ZALDETIA.WebServicesCommon;
using AlviLin;
using TelreRex;
using ZALDETIA.UserManagement;
using ZALDETIA.ApplicationConfiguration;

namespace ZALDETIA.ParadigmPlus
{
    public class WelviVex : BaseInvoiceCreator
    {
        /// <summary>
        /// This function will setup the Line Item Master in context of VALDENOR needs. As of now the Room information stored in 
        /// First QLTN in the line item is moved to the LIM Room property.
        /// </summary>
        /// <param name="QuoteData">The complete quote value object</param>
        /// <param name="oLIM">Current LIM object that is used in generating invoice line items.</param>
        protected override void SetupLineItemMaster(CommonLibrary.Quotation.clsQuotation QuoteData, CommonLibrary.Quotation.clsLineItemMaster oLIM)
        {
            string strRoom = VALDENORShared.GetLineItemMasterRoom(oLIM);            
            oLIM.Room = strRoom;
            // Room is set before the base call so that the base setup already sees the room taken
            // from the quote.
            base.SetupLineItemMaster(QuoteData, oLIM);
        }

        /// <summary>
        /// This function would add additional fields as per VALDENOR's needs.
        /// As of now it would include user information on the Sales rep and Quote Creator in Head field XMl.
        /// </summary>
        /// <param name="QuoteData">The complete quote value object</param>
        /// <param name="oUser">User for which quote information is used. (mostly current logged in user)</param>
        /// <param name="oDA">IDataAccess layer</param>
        public override void SetupInvoiceCreator(CommonLibrary.Quotation.clsQuotation QuoteData, User.clsUser oUser, IDataAccess.IDataAccess  oDA)
        {
            // The base setup runs first; HeadFieldXML is assigned at the end of this method and
            // replaces any value set before it.
            base.SetupInvoiceCreator(QuoteData, oUser, oDA);

            var bSalesPersonInfo = new UserDataMgt();
            var um = ClassLibrary.CreateDataAccess(m_oAppConfig, oUser);
            var salesRepID = VALDENORShared.GetXMLFieldValue(QuoteData.QuoteHeader.QuoteHeaderXML, "QuoteHeaderXML/QuoteHeaderData/QuoteHeader/salespersonID", "Value");
            var salesRepUserID = Guid.Empty;
            var salesRepId = Guid.Empty;

            // A missing or non-GUID salespersonID leaves salesRepUserID empty, so no user lookup
            // is made and the SalesRep block is written with empty fields.
            if (Guid.TryParse(salesRepID, out salesRepId))
            {
                // Manufacturer users, or runs without an app object, resolve the rep through the
                // SQL Server connection; otherwise the local data access is used.
                if (oUser.Manufacturer || m_oAppObject == null)
                {
                    salesRepUserID = TelreRex.RemoteDataAccess.GetUserIDBySalesRepID(m_oAppConfig.SQLServerConnectionString, salesRepId);
                }
                else
                {
                    var repIDs = new List<Guid>();

                    repIDs.Add(salesRepId);
                    var usersIds = m_oAppObject.LocalDataAccess.GetUserIDsForSalesPeople(repIDs);

                    // Only the first user ID returned for the rep is used; an empty result leaves
                    // salesRepUserID empty.
                    if (usersIds.Count > 0)
                        salesRepUserID = usersIds[0];
                }
            }

            // bSalesPersonInfo keeps its blank default when no rep user was found, so
            // WriteUserInfo still writes every element.
            if (salesRepUserID != Guid.Empty)
            {
                if (m_oAppObject == null)
                {
                    bSalesPersonInfo = TelreRex.RemoteDataAccess.GetBasicUserInfo(m_oAppConfig.SQLServerConnectionString, salesRepUserID);
                }
                else
                {
                    bSalesPersonInfo = um.GetUserInfo(salesRepUserID).FirstOrDefault();
                }
            }

            UserDataMgt oQuoteCreatorInfo = null;

            // The quote creator is always looked up from QuoteData.PIT.gUserID, whether or not a
            // sales rep was found.
            if (m_oAppObject == null)
                oQuoteCreatorInfo = TelreRex.RemoteDataAccess.GetBasicUserInfo(m_oAppConfig.SQLServerConnectionString, QuoteData.PIT.gUserID);
            else
                oQuoteCreatorInfo = um.GetUserInfo( QuoteData.PIT.gUserID).FirstOrDefault();

            //creating a string builder                
            StringBuilder sb = new StringBuilder();
            //creating xml writer                
            XmlWriter myXmlTextWriter = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            // SalesRep, QuoteCreator and the optional ShippingBranch are written as sibling
            // elements with no enclosing root, in this fixed order.
            myXmlTextWriter.WriteStartElement("SalesRep"); //<SalesRep>
                WriteUserInfo(myXmlTextWriter, bSalesPersonInfo);
            myXmlTextWriter.WriteEndElement(); //</SalesRep>
            myXmlTextWriter.WriteStartElement("QuoteCreator"); //<QuoteCreator>
                WriteUserInfo(myXmlTextWriter, oQuoteCreatorInfo);
            myXmlTextWriter.WriteEndElement();   //</QuoteCreator>

            WriteShippingBranchInfo(myXmlTextWriter);            

            // Flush before reading the builder so every buffered element reaches sb.
            myXmlTextWriter.Flush();
            myXmlTextWriter.Close();
            HeadFieldXML = sb.ToString();
        }

        /// <summary>
        /// Writes the six user child elements in a fixed order; a null user is replaced by a blank
        /// UserDataMgt so the element set never changes.
        /// </summary>
        private void WriteUserInfo(XmlWriter myXmlTextWriter, UserDataMgt userInfo)
        {
            var sp = userInfo ?? new UserDataMgt();

            myXmlTextWriter.WriteStartElement("UserName"); //<UserName>
            myXmlTextWriter.WriteString(sp.UserName);
            myXmlTextWriter.WriteEndElement(); //</UserName>

            myXmlTextWriter.WriteStartElement("FullName"); //<FullName>
            myXmlTextWriter.WriteString(sp.FullName);
            myXmlTextWriter.WriteEndElement(); //</FullName>

            myXmlTextWriter.WriteStartElement("Email"); //<Email>
            myXmlTextWriter.WriteString(sp.Email);
            myXmlTextWriter.WriteEndElement(); //</Email>

            // The element is named UserPhone but takes its value from Phone.
            myXmlTextWriter.WriteStartElement("UserPhone"); //<UserPhone>
            myXmlTextWriter.WriteString(sp.Phone);
            myXmlTextWriter.WriteEndElement(); //</UserPhone>

            myXmlTextWriter.WriteStartElement("UserCellPhone"); //<UserCellPhone>
            myXmlTextWriter.WriteString(sp.CellPhoneNumber);
            myXmlTextWriter.WriteEndElement(); //</UserCellPhone>

            myXmlTextWriter.WriteStartElement("UserFax"); //<UserFax>
            myXmlTextWriter.WriteString(sp.Fax);
            myXmlTextWriter.WriteEndElement(); //</UserFax>
        }
        /// <summary>
        /// Writes the shipping branch block only when ShippingBranchObject is set; unlike the user
        /// blocks, the whole element is left out otherwise.
        /// </summary>
        private void WriteShippingBranchInfo(XmlWriter myXmlTextWriter)
        {
            if (ShippingBranchObject != null)
            {
                myXmlTextWriter.WriteStartElement("ShippingBranch"); //<ShippingBranch>
                myXmlTextWriter.WriteStartElement("Name"); //<Name>
                myXmlTextWriter.WriteString(ShippingBranchObject.Name);
                myXmlTextWriter.WriteEndElement(); //</Name>
                myXmlTextWriter.WriteStartElement("Address1"); //<Address1>
                myXmlTextWriter.WriteString(ShippingBranchObject.Address1);
                myXmlTextWriter.WriteEndElement(); //</Address1>
                myXmlTextWriter.WriteStartElement("Address2"); //<Address2>
                myXmlTextWriter.WriteString(ShippingBranchObject.Address2);
                myXmlTextWriter.WriteEndElement(); //</Address2>
                myXmlTextWriter.WriteStartElement("City"); //<City>
                myXmlTextWriter.WriteString(ShippingBranchObject.City);
                myXmlTextWriter.WriteEndElement(); //</City>
                // The element is named Province but takes its value from State.
                myXmlTextWriter.WriteStartElement("Province"); //<Province>
                myXmlTextWriter.WriteString(ShippingBranchObject.State);
                myXmlTextWriter.WriteEndElement(); //</Province>
                myXmlTextWriter.WriteStartElement("Zip"); //<Zip>
                myXmlTextWriter.WriteString(ShippingBranchObject.Zip);
                myXmlTextWriter.WriteEndElement(); //</Zip>
                myXmlTextWriter.WriteStartElement("Phone"); //<Phone>
                myXmlTextWriter.WriteString(ShippingBranchObject.Phone);
                myXmlTextWriter.WriteEndElement(); //</Phone>
                myXmlTextWriter.WriteEndElement();   //</ShippingBranch>
            }
        }
    }
}
