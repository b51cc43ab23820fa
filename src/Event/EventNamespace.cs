// MarkView imports DordaTra.LCC.Event; no event type of it is needed yet.
namespace DordaTra.LCC.Event
{
}
