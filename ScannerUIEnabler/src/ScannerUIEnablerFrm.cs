using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Windows.Forms;

namespace ScannerUIEnabler
{
    public partial class ScannerUIEnablerFrm : Form
    {
        //Name of the file holding the window title patterns, one regular expression a line
        public const string titlesFileName = "ScannerUItitles.txt";

        //Handles of the windows already brought to the front
        HashSet<long> handleSet = new HashSet<long>();

        public ScannerUIEnablerFrm()
        {
            InitializeComponent();
        }

        //The form is hidden as soon as it is shown; it only keeps the timer's message loop running
        private void ScannerUIEnablerFrm_Shown(object sender, EventArgs e)
        {
            this.Hide();
        }

        private void timer1_Tick(object sender, EventArgs e)
        {
            handleSet = ScannerUIEnabler.getProcessWindowByFile(titlesFileName, handleSet);
            handleSet = ScannerUIEnabler.showWindowByProcess(Process.GetProcessesByName("java"), handleSet);
        }
    }
}
