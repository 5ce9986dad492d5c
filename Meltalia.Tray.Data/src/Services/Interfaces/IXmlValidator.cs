/*
 * Declares one check of a publication XML element, returning no value.
 */
using System.Xml.Linq;

namespace Meltalia.Tray.Data.Services.Interfaces
{
   public interface IXmlValidator
   {
      void ValidatePublication(XElement publication);
   }
}
