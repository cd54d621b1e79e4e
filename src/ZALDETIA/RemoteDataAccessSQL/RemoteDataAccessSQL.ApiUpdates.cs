// The update messages of the web-API queue that the other pieces call after a save. Each one
// serialises the saved record as SendClientUpdate does and queues it with SendUpdateMessage under
// the path its delete counterpart (SendPayTermsDelete, ...) uses.
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.SeparationMode;

namespace ZALDETIA.RemoteDataAccessSQL
{
    public partial class RemoteDataAccessSQL
    {
        /// <summary>
        /// Newtonsoft.Json with indented output and otherwise default settings, so properties keep
        /// the exact names the anonymous types spell, and properties whose value is null are still
        /// written as JSON null.
        /// </summary>
        private static string ToJson(object value)
        {
            return JsonConvert.SerializeObject(value, new JsonSerializerSettings { Formatting = Formatting.Indented });
        }

        /// <summary>
        /// AlwaysVisible goes through Convert.ToInt32, so a boolean true is sent as 1 and false as
        /// 0. The message key is the terms' ID as text.
        /// </summary>
        public void SendPayTermsUpdate(PayTerms payTerm)
        {
            string json = ToJson(new
            {
                payTermsId = payTerm.PayTermsID,
                payTermsCode = payTerm.PayTermsCode,
                alwaysVisible = Convert.ToInt32(payTerm.AlwaysVisible),
                abbrev = payTerm.Abbrev,
                terms = payTerm.Terms,
                notes = payTerm.Notes,
                discountPct = payTerm.DiscountPct,
                discountDay = payTerm.DiscountDay,
                invoiceDay = payTerm.InvoiceDay
            });
            SendUpdateMessage(ApiMessageKeyType.PayTerm, payTerm.PayTermsID.ToString(), "fenmero/v1/payterm", json, "POST");
        }

        public void SendSalesTerritoryUpdate(SalesTerritory salesTerritory)
        {
            // Only the ID and the name are sent.
            string json = ToJson(new { id = salesTerritory.ID, name = salesTerritory.Name });
            SendUpdateMessage(ApiMessageKeyType.SalesTerritory, salesTerritory.ID.ToString(), "fenmero/v1/salesterritory", json, "POST");
        }

        public void SendOrderTypeUpdate(OrderType orderType)
        {
            // DisplayName is sent under "name". The message is keyed with
            // ApiMessageKeyType.SimpleID and the order type's ID.
            string json = ToJson(new
            {
                id = orderType.ID,
                name = orderType.DisplayName,
                isDefault = orderType.IsDefault,
                hardcodedType = orderType.HardcodedType,
                securitySetting = orderType.SecuritySetting
            });
            SendUpdateMessage(ApiMessageKeyType.SimpleID, orderType.ID.ToString(), "fenmero/v1/ordertype", json, "POST");
        }

        public void SendBusinessSegmentUpdate(BusinessSegment businessSegment)
        {
            // The segment's code is sent beside its name, keyed by the segment's ID.
            string json = ToJson(new
            {
                id = businessSegment.ID,
                name = businessSegment.Name,
                code = businessSegment.Code,
                isDefault = businessSegment.IsDefault,
                securitySetting = businessSegment.SecuritySetting
            });
            SendUpdateMessage(ApiMessageKeyType.BusinessSegment, businessSegment.ID.ToString(), "fenmero/v1/businesssegment", json, "POST");
        }

        public void SendClientShipAddressUpdate(ClientShipData shipAddress)
        {
            // A Tax1 or Tax2 of -1 goes out as JSON null, e.g. Tax1 = -1 gives "tax1": null while
            // Tax1 = 3 gives 3. An empty Guid for branch or shipping method, and a ClientTaxCodeID
            // of 0 or less, likewise become null. The (object) casts give both branches of each ?:
            // one type. TwoStep goes through Convert.ToInt16.
            string json = ToJson(new
            {
                id = shipAddress.ID,
                clientId = shipAddress.ClientID,
                name = shipAddress.Name,
                address1 = shipAddress.Address1,
                address2 = shipAddress.Address2,
                address3 = shipAddress.Address3,
                city = shipAddress.City,
                county = shipAddress.County,
                state = shipAddress.State,
                zip = shipAddress.Zip,
                country = shipAddress.Country,
                phone = shipAddress.Phone,
                mobilePhone = shipAddress.MobilePhone,
                fax = shipAddress.Fax,
                email = shipAddress.Email,
                integrationId = shipAddress.IntegrationID,
                tax1 = shipAddress.Tax1 != -1 ? (object)shipAddress.Tax1 : null,
                tax2 = shipAddress.Tax2 != -1 ? (object)shipAddress.Tax2 : null,
                extraData = shipAddress.ExtraData,
                comment = shipAddress.Comment,
                shipZone = shipAddress.ShipZone,
                shipLeadTime = shipAddress.ShipLeadTime,
                routeCode = shipAddress.RouteCode,
                dropNumber = shipAddress.DropNumber,
                shippingBranchId = shipAddress.ShippingBranchID != Guid.Empty ? (object)shipAddress.ShippingBranchID : null,
                defaultShippingMethodId = shipAddress.ShippingMethodID != Guid.Empty ? (object)shipAddress.ShippingMethodID : null,
                clientTaxCodeId = shipAddress.ClientTaxCodeID > 0 ? (object)shipAddress.ClientTaxCodeID : null,
                twoStep = Convert.ToInt16(shipAddress.TwoStep),
                extraFields = shipAddress.ExtraFields
            });
            // Keyed by the address's own ID, not by its client's.
            SendUpdateMessage(ApiMessageKeyType.ClientShipAddress, shipAddress.ID.ToString(), "fenmero/v1/clientsshipaddress", json, "POST");
        }

        /// <summary>
        /// Queues each contact and, for a client's contacts, the link between client and contact,
        /// the reverse of SendClientContactsDelete.
        /// </summary>
        public void SendClientContactsUpdate(ClientContactList contacts, bool forClient, Guid clientID)
        {
            // Each contact yields one message, or two when forClient is set, and an empty list
            // sends nothing. The list must not be null, since the foreach would throw.
            foreach (ClientContact contact in contacts)
            {
                // SendOrderAckToThisFax goes out as an Int16 under sendAck.
                string json = ToJson(new
                {
                    clientContactId = contact.ClientContactID,
                    name = contact.Name,
                    role = contact.Role,
                    fax = contact.Fax,
                    phone = contact.Phone,
                    mobilePhone = contact.MobilePhone,
                    email = contact.Email,
                    sendAck = Convert.ToInt16(contact.SendOrderAckToThisFax)
                });
                SendUpdateMessage(ApiMessageKeyType.ClientContact, contact.ClientContactID.ToString(), "fenmero/v1/clientcontact", json, "POST");
                // The contact record is queued before its link to the client, so the link is never
                // queued without its contact. When forClient is false, clientID is not used.
                if (forClient)
                {
                    SendUpdateMessage(ApiMessageKeyType.ClientContact, contact.ClientContactID.ToString(), "fenmero/v1/clienttoclientcontact",
                        ToJson(new { clientId = clientID, clientContactId = contact.ClientContactID }), "POST");
                }
            }
        }

        public void SendGroupToApplicationUpdate(Guid groupID, List<Guid> addedApplicationIDs, List<Guid> removedApplicationIDs)
        {
            // Every message for this group, added or removed, carries the group's ID as its key.
            // All adds are queued before any removal. Both lists must be non-null.
            foreach (Guid applicationID in addedApplicationIDs)
            {
                SendUpdateMessage(ApiMessageKeyType.GroupID, groupID.ToString(), "fenmero/v1/grouptoapplication",
                    ToJson(new { groupId = groupID, applicationId = applicationID }), "POST");
            }
            foreach (Guid applicationID in removedApplicationIDs)
            {
                // A removal is a delete sent to a path whose query string carries both IDs, since
                // no body is sent.
                SendDeleteMessage(ApiMessageKeyType.GroupID, groupID.ToString(), $"fenmero/v1/grouptoapplication/?groupID={groupID}&applicationID={applicationID}");
            }
        }

        /// <summary>
        /// The same pattern as the group links, keyed by the user's ID with
        /// ApiMessageKeyType.SimpleID.
        /// </summary>
        public void SendUserToAppUpdate(Guid userID, List<Guid> addedApplicationIDs, List<Guid> removedApplicationIDs)
        {
            foreach (Guid applicationID in addedApplicationIDs)
            {
                SendUpdateMessage(ApiMessageKeyType.SimpleID, userID.ToString(), "fenmero/v1/usertoapplication",
                    ToJson(new { userId = userID, applicationId = applicationID }), "POST");
            }
            foreach (Guid applicationID in removedApplicationIDs)
            {
                SendDeleteMessage(ApiMessageKeyType.SimpleID, userID.ToString(), $"fenmero/v1/usertoapplication/?userID={userID}&applicationID={applicationID}");
            }
        }
    }
}
