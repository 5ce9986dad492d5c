/*
 * Visitor with overloads for text and link elements, chosen through IFlowElement.Accept.
 */
namespace Meltalia.Tray.Domain.Markup
{
    public interface IFlowElementVisitor
    {
        void Visit(TextElement textElement);
        void Visit(LinkElement linkElement);
    }
}
