/*
 * A plain-text markup element that counts as empty when its text is null or empty and dispatches
 * itself to a visitor as text.
 */
namespace Meltalia.Tray.Domain.Markup {
  public class TextElement : IFlowElement {
    public TextElement(string text) {
      Text = text;
    }

    public string Text { get; }

    public bool IsEmpty => string.IsNullOrEmpty(Text);

    public void Accept(IFlowElementVisitor visitor) {
      visitor.Visit(this);
    }
  }
}
