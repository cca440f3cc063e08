/*
 * Saved seat for one student: the player id, the desk index and the place index on that desk.
 */
namespace WELVIZA.Windows.StudentSeating
{
    public class StudentData
    {
        public int Id;
        public int DeskId;
        public int PlaceNumber;
    }
}
