/*
 * The card editor that WebDataWindow.setCard accepts. initCard decides whether the card takes the
 * grid, showCard fills the card from the grid's current row, and itemDataChanged tells the card of
 * every value the grid changes.
 */
namespace Plat.PlatControl
{
    public interface DataWindowCardInterface
    {
        bool initCard(WebDataWindow dw);
        void showCard(WebDataWindow dw);
        void itemDataChanged(WebDataWindow dw, string colName, object value);
    }
}
