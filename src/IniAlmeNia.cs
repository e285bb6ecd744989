/*
 * Entry point: runs the Windows Forms message loop with a new ParentForm.
 */
using System;
using System.Windows.Forms;

namespace AlmeNia
{
    class IniAlmeNia
    {

     [STAThread]
     public static void Main() 
    {
       System.Windows.Forms.Application.Run(new ParentForm());
    } 
    }

}
