/*
 * A markup element that holds a link label and its target URI, counts as empty when the label is
 * null or empty, and dispatches itself to a visitor as a link.
 */
namespace Meltalia.Tray.Domain.Markup {
  using System;

  public class LinkElement : IFlowElement {
    public LinkElement(string label, Uri url) {
      Label = label;
      Url = url;
    }

    public string Label { get; }

    public Uri Url { get; }

    public bool IsEmpty => string.IsNullOrEmpty(Label);

    public void Accept(IFlowElementVisitor visitor) {
      visitor.Visit(this);
    }
  }
}
