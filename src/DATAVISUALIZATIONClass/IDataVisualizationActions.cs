/*
 * Declares the event handlers that a data visualization form must implement: five button clicks
 * and two checkbox changes. Every method uses the standard WinForms (object sender, EventArgs e)
 * signature, so the methods can be attached directly to control events.
 */
using System;


namespace DATAVISUALIZATIONClass
{
    #region DATAVISUALIZATIONClass
    #region Interface

    interface IDataVisualizationActions
    {
        void btnRawData_Click(object sender, System.EventArgs e);
        void btnNormalizeData_Click(object sender, System.EventArgs e);
        void btnPrintData_Click(object sender, System.EventArgs e);
        void btnExportData_Click(object sender, System.EventArgs e);
        void btnGoToMultiselection_Click(object sender, System.EventArgs e);
        void checkBoxReferences_CheckedChanged(object sender, System.EventArgs e);
        void chekBoxFitting_CheckedChanged(object sender, System.EventArgs e);
    }
    #endregion
    #endregion
}
