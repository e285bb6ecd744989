/*
 * Builds an HTML report from the data shown by one of the owner window's MDI child forms. The
 * caller name in myCaller picks both the form and the stylesheet. createHTMLDocument asks
 * createDataSet for tables copied out of that form plus image path tables. It wraps them in an
 * XmlDataDocument, writes the matching XSL stylesheet from the embedded resources into the startup
 * folder, and transforms the XML into AlmeniaReport.html there. setOwner and myCaller must be set
 * before createHTMLDocument runs; getHtmlFullPath then gives the result.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Data;
using System.Xml.Xsl;
using System.Xml;
using System.Drawing.Imaging;

using System.Text; //para la codificacion UTF-8


namespace AlmeNia {
   /// <summary>
   /// This object encapsulates the logic needed to create a HTML report formatted by means of the
   /// XMLStyleSheet specified by the XSLTFile. It uses a DataSet as the data source to fill the HTML page with
   /// the values stored in the table elements. Once the dynamic file is
   /// created its full path is available through getHtmlFullPath.
   /// </summary>
   public class conceppgReport{

      /// <summary>
      /// The leading backslash is needed because createHTMLDocument appends this directly to
      /// Application.StartupPath.
      /// </summary>
      private const string M_REPORT_HTML_OUT = "\\AlmeniaReport.html";

      /// <summary>
      /// Stylesheet file names: each one is written into the startup folder from the resource of
      /// the same name before it is loaded.
      /// </summary>
      private const string M_REPORT_STYLE_SHEET_MULTISELECTION = "AlmeNiaReportMultiSelection.xsl";

      private const string M_REPORT_STYLE_SHEET_ONLINEPROCESS = "AlmeNiaReportProcessOnLine.xsl";

      private const string M_REPORT_STYLE_SHEET_SELECTCURVE = "AlmeNiaReportSelectCurve.xsl";

      private const string M_REPORT_STYLE_SHEET_RETRIEVEDATA = "AlmeNiaReportRetrieveData.xsl";

      /// <summary>
      /// Window whose MdiChildren are searched by name for the form named in myCaller; set through
      /// setOwner.
      /// </summary>
      private ParentForm myOwner;

      /// <summary>
      /// Stays empty until a transform finishes and is reset to empty when one fails.
      /// </summary>
      private string htmFullPath;

      /// <summary>
      /// Must equal one of "frmCurveMultiSelection", "frmSelectCurve", "ProcessForm" or
      /// "frmProcesses", and must also match the Name of the open child form. Any other value
      /// yields no stylesheet and no tables.
      /// </summary>
      internal string myCaller;

      /// <summary>
      /// Default Constructor of the NewReport class.
      /// </summary>
      public conceppgReport() {
         htmFullPath = "";
         myCaller = "";
      }

      /// <summary>
      /// Overwrites the file of the given name in the startup folder with the resource text for the
      /// current caller. It returns the full path if the file exists afterwards, otherwise "". If
      /// the caller matches no case, an empty file is still created and its path returned.
      /// </summary>
      private string createXmlTemplateFromResources(string xmlResourceName) {
         string path_name = Application.StartupPath;
         string toRet = "";
         using (StreamWriter xmlRTFTemplateFile = File.CreateText(path_name + "\\" + xmlResourceName)) {
            switch (myCaller) {
               case "frmCurveMultiSelection" :
                  xmlRTFTemplateFile.Write(AlmeNia.Properties.Resources.AlmeNiaReportMultiSelection);
                  break;
               case "frmSelectCurve" :
                  xmlRTFTemplateFile.Write(AlmeNia.Properties.Resources.AlmeNiaReportSelectCurve);
                  break;
               case "ProcessForm" :
                  xmlRTFTemplateFile.Write(AlmeNia.Properties.Resources.AlmeNiaReportProcessOnLine);
                  break;
               case "frmProcesses" :
                  xmlRTFTemplateFile.Write(AlmeNia.Properties.Resources.AlmeNiaReportRetrieveData);
                  break;
            }
            // The writer is flushed and closed before the existence check below looks for the
            // file.
            xmlRTFTemplateFile.Flush();
            xmlRTFTemplateFile.Close();
         }
         if (File.Exists(path_name + "\\" + xmlResourceName))
            toRet = path_name + "\\" + xmlResourceName;
         return toRet;
      }

      /// <summary>
      /// Maps the caller to its stylesheet file name and has it written out. An unknown caller
      /// returns "".
      /// </summary>
      private string setTemplatePath() {
         string templatePath = "";

         switch (myCaller) {

            case "frmCurveMultiSelection" :
               templatePath = createXmlTemplateFromResources(M_REPORT_STYLE_SHEET_MULTISELECTION);
               break;
            case "frmSelectCurve" :
               templatePath = createXmlTemplateFromResources(M_REPORT_STYLE_SHEET_SELECTCURVE);
               break;
            case "ProcessForm" :
               templatePath = createXmlTemplateFromResources(M_REPORT_STYLE_SHEET_ONLINEPROCESS);
               break;
            case "frmProcesses" :
               templatePath = createXmlTemplateFromResources(M_REPORT_STYLE_SHEET_RETRIEVEDATA);
               break;
         }
         return templatePath;
      }

      /// <summary>
      /// This method uses the XML and XRSL documents already specified to create an HMTL document.
      /// </summary>
      public void createHTMLDocument() {
         DataSet dataSet = new DataSet();
         try {
            string path = Application.StartupPath;
            string templatePath = "";

            dataSet = createDataSet();
            // The DataSet appears as XML rooted at "aReportDataSet", with one element per row
            // named after its table, which is what the stylesheets select on.
            XmlDataDocument xmlDocument = new XmlDataDocument(dataSet);
            XmlTextWriter writer = null;
            XslTransform xform = new XslTransform();
            templatePath = setTemplatePath();

            // With no path the transform is left unloaded, and the Transform call below then
            // throws into the catch.
            if (templatePath != "")
               xform.Load(templatePath);

            // Every report goes to the same fixed file, so each run overwrites the previous one.
            htmFullPath = path + M_REPORT_HTML_OUT;
            using (writer = new XmlTextWriter(htmFullPath, System.Text.Encoding.UTF8)) {
               // No stylesheet arguments and no resolver are passed.
               xform.Transform(xmlDocument, null, writer, null);

               writer.Close();
            }
         }
            // A failed report is told and leaves no path, so no empty or broken file is shown.
            catch (Exception e) {
               htmFullPath = "";
               MessageBox.Show(e.Message, Properties.Resources.AlmeNia, MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
         }
      }

      /// <summary>
      /// Returns the zero-based position of the first MDI child whose Name matches. For children A,
      /// B, C, searching for B stops with i at 1. With no match the loop runs out and returns the
      /// last index, 2 here, and with no children it returns -1.
      /// </summary>
      private int getIndexForm(string formName) {
         int i = -1; // para contar fine y estar alineados

         foreach (Form myForm in myOwner.MdiChildren) {
            i++;
            if (myForm.Name.Equals(formName))
               break;
         }
         return i;
      }

      private DataSet createDataSet() {
         DataSet dataSet = null;
         dataSet = new DataSet("aReportDataSet");
         // An index of -1 makes the array access below throw IndexOutOfRangeException, which the
         // catch swallows.
         int indexForm = getIndexForm(myCaller);

         try {
            /** creacion de las tablas **/
            if (myCaller.Equals("frmCurveMultiSelection")) {
               dataSet.Tables.Add(((AlmeNia.frmCurveMultiSelection)myOwner.MdiChildren[indexForm]).getTableSummarySource());
               // The stylesheets rely on these positions: table 0 "summary", table 1 "images",
               // table 2 "header", and for frmProcesses a fourth table, "plots".
               dataSet.Tables[0].TableName = "summary";
               dataSet.Tables.Add(createTable());
            } else if (myCaller.Equals("frmSelectCurve")) {
               dataSet.Tables.Add(((AlmeNia.frmSelectCurve)myOwner.MdiChildren[indexForm]).getTableSummarySource());
               dataSet.Tables[0].TableName = "summary";
               dataSet.Tables.Add(createTable());
               dataSet.Tables.Add(((AlmeNia.frmSelectCurve)myOwner.MdiChildren[indexForm]).getTableHeaderSource());
               dataSet.Tables[2].TableName = "header";
            } else if (myCaller.Equals("frmProcesses")) {
               dataSet.Tables.Add(((AlmeNia.frmProcesses)myOwner.MdiChildren[indexForm]).getTableSummarySource());
               dataSet.Tables[0].TableName = "summary";
               dataSet.Tables.Add(createTable());
               dataSet.Tables.Add(((AlmeNia.frmProcesses)myOwner.MdiChildren[indexForm]).getTableHeaderSource());
               dataSet.Tables[2].TableName = "header";
               // A single plot, so the "plots" table holds only the plot.jpeg path.
               dataSet.Tables.Add(createMultipleImageTable(1));
            } else if (myCaller.Equals("ProcessForm")) {
               dataSet.Tables.Add(((AlmeNia.ProcessForm)myOwner.MdiChildren[indexForm]).getTableSummarySource());
               dataSet.Tables[0].TableName = "summary";
               dataSet.Tables.Add(createTable());
               dataSet.Tables.Add(((AlmeNia.ProcessForm)myOwner.MdiChildren[indexForm]).getTableHeaderSource());
               dataSet.Tables[2].TableName = "header";
            }
         }catch (IndexOutOfRangeException) {

         }
         return dataSet;
      }

      /// <summary>
      /// Builds a "plots" table of path strings only; the files are not checked. For numPlots 3 the
      /// rows are plot.jpeg, plot_1.jpeg and plot_2.jpeg, and zero or less gives an empty table.
      /// </summary>
      private DataTable createMultipleImageTable(int numPlots) {
         string path_name = Application.StartupPath;
         DataTable iTab = new DataTable("plots");
         DataRow iRow = null;
         DataColumn iTabC1 = new DataColumn("Plot", Type.GetType("System.String"));
         iTab.Columns.Add(iTabC1);

         if (numPlots > 0) {
            for (int i = 0 ; i < numPlots ; i++) {
               iRow = iTab.NewRow();
               if (i == 0)
                  iRow[0] = path_name + "\\plot.jpeg";
               else
                  iRow[0] = path_name + "\\plot_" + i + ".jpeg";
               iTab.Rows.Add(iRow);
            }
         }
         return iTab;
      }

      /// <summary>
      /// Builds a one-row "images" table. Plot points to plot.jpeg in the startup folder, which is
      /// not created here. Logo points to Logo.jpeg, which this method writes from the embedded
      /// LogoR bitmap on every call.
      /// </summary>
      private DataTable createTable() {
         string path_name = Application.StartupPath;
         DataTable iTab = new DataTable("images");
         DataRow iRow = null;
         DataColumn iTabC1 = new DataColumn("Plot", Type.GetType("System.String"));
         DataColumn iTabC2 = new DataColumn("Logo", Type.GetType("System.String"));
         iTab.Columns.Add(iTabC1);
         iTab.Columns.Add(iTabC2);
         iRow = iTab.NewRow();
         iRow[0] = path_name + "\\plot.jpeg";
         System.Drawing.Bitmap img = null;
         img = AlmeNia.Properties.Resources.LogoR;
         FileStream fs = null;
         MemoryStream ms = new MemoryStream();
         // The bitmap is encoded to JPEG in memory first, so its bytes can be written to the file
         // in one call.
         img.Save(ms, ImageFormat.Jpeg);
         img.Dispose();
         Byte[] imgByte = ms.ToArray();
         fs = File.Create(path_name + "\\Logo.jpeg");
         fs.Write(imgByte, 0, imgByte.Length);
         fs.Flush();
         fs.Close();
         iRow[1] = path_name + "\\Logo.jpeg";
         iTab.Rows.Add(iRow);
         return iTab;
      }

      /// <summary>
      /// Must be called before createHTMLDocument, because createDataSet reads this owner's MDI
      /// children.
      /// </summary>
      internal void setOwner(ParentForm owner) {
         myOwner = owner;
      }

      /********* PROPIEDADES **********/

      /// <summary>
      /// Complete path which allows the user to open the created HTML file.
      /// </summary>
      public string getHtmlFullPath {
         // Empty before the first report and after a failed one, so callers should check it before
         // opening the file.
         get {
            return htmFullPath;
         }
      }
   }
}
