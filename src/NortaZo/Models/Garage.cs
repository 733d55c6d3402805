/*
 * Holds a permission name and an amount, which XmlSerializer writes as the attributes "permission"
 * and "amount".
 */
using System.Xml.Serialization;
using System;

namespace NortaZo.Models
{
    public class Garage
    {
        [XmlAttribute("permission")]
        public String Permission { get; set; }

        [XmlAttribute("amount")]
        public Int32 Amount { get; set; }
    }
}
