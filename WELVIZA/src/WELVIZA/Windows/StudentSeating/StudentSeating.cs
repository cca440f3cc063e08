/*
 * Serializable save record holding every saved seat, identified through IUniqueUnit by Id.
 */
using System;
using System.Collections.Generic;
using SolroLix.Preservation;

namespace WELVIZA.Windows.StudentSeating
{
    [Serializable]
    public class StudentSeating : IUniqueUnit
    {
        public int Id { get; set; }

        public List<StudentData> StudentsData = new List<StudentData>();
    }
}
