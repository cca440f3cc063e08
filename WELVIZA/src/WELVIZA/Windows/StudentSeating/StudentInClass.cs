/*
 * Runtime entry for one classmate on the seating scheme, with its seating status.
 */
namespace WELVIZA.Windows.StudentSeating
{
    public class StudentInClass
    {
        public int Id;
        public string Name;
        public StatusStudent StatusStudent;
    }
}
