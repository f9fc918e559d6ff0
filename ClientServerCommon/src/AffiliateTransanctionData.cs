/*
 * Protobuf contract for one affiliate purchase record: the buyer, the purchase time, whether a
 * serial was bought, payout state, the amount and the commission.
 */
using System;

using ProtoBuf;

namespace ClientServerCommon
{
    [ProtoContract]
    public class AffiliateTransanctionData
    {
        /// <summary>
        /// The member numbers are the wire identity, so renaming a property keeps compatibility but
        /// renumbering one does not.
        /// </summary>
        [ProtoMember(1)]
        public string UsernameString { get; set; }

        [ProtoMember(2)]
        public DateTime PurchaseDateTime{get;set;}

        [ProtoMember(3)]
        public bool IsPurchaseOfSerial{get;set;}

        [ProtoMember(4)]
        public bool IsPayedToAffiliate{get;set;}

        [ProtoMember(5)]
        public double TotalAmount{get;set;}

        [ProtoMember(6)]
        public double Commission{get;set;}
    }
}
