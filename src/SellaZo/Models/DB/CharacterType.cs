/*
 * Defines string codes for four character kinds and collects them in AllTypes, in declaration
 * order, for code that walks through every kind.
 */
namespace SellaZo.Models.DB
{
    using System.Collections.Generic;

    public static class CharacterType
    {
        public const string Staff = "staff";
        public const string Customer = "customer";
        public const string VIP = "vip";
        public const string UniqueCustomer = "unique customer";

        public static List<string> AllTypes = new List<string>(){
            Staff,
            Customer,
            VIP,
            UniqueCustomer
        };
    }
}
