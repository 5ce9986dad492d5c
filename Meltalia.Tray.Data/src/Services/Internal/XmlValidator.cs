/*
 * Exposes publication validation alone; it signals schema or version errors by throwing, not by
 * returning a result.
 */
using System.Xml.Linq;
using Meltalia.Tray.Data.Operations;
using Meltalia.Tray.Data.Services.Interfaces;

namespace Meltalia.Tray.Data.Services.Internal {
  internal class XmlValidator : IXmlValidator {
    public void ValidatePublication(XElement publication) => publication.ValidatePublication();
  }
}
