/*
 * Contract for a markup element that reports whether it is empty and passes itself to a visitor.
 */
namespace Meltalia.Tray.Domain.Markup
{
    public interface IFlowElement
    {
        bool IsEmpty { get; }
        void Accept(IFlowElementVisitor visitor);
    }
}
