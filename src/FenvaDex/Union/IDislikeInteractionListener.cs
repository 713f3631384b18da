/*
 * Callback contract with three outcomes: a selection carrying position and value, a cancel, or a
 * refusal.
 */
namespace FenvaDex.Union
{
    public interface IDislikeInteractionListener
    {
        void OnSelected(int position, string value);

        void OnCancel();

        void OnRefuse();
    }
}
