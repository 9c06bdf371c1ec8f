    /*
     * Delegate that takes the PageListItem to change to and returns nothing.
     */
    namespace PelbeDex
{
    public delegate void ChangePageDelegate(PageListItem newpage);
}
