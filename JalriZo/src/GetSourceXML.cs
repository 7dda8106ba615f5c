/*
 * Loads an instruction XML file into a DataSet supplied by the caller and turns its first row into
 * a numeric command code. The result is 0 on any failure, with the reason stored in
 * Errordescription. Otherwise it is a code from 1 to 5, and the loaded tables stay in the caller's
 * DataSet for later reading. Checks run in order: the file exists, the XML loads, the bank field
 * matches, and the command is known.
 */
using System;
using System.Xml.Serialization;
using System.IO;
using System.Data;

namespace JalriZo
{
    public class GetSourceXML
    {
        /// <summary>
        /// Holds the message of the last failure. A successful call does not reset it, so it is
        /// only meaningful right after a 0 result.
        /// </summary>
        public string Errordescription = "";
        #region ReadDataSetData(string FilePathAndName, DataSet DataSetForImport)
        public int ReadData(string FilePathAndName, ref DataSet DataSetForImport)
        {
         
            #region Chec File exists and load DataSet
            // A missing file returns 0 before the DataSet is touched.
            if (!File.Exists(FilePathAndName))
            {
                Errordescription = "ფაილი [DorvotroBank.xml] ვერ მოიძებნა\nFile [DorvotroBank.xml] not found.";
                return 0;
            }
            else
            {
                // Clear DataSet Tables and clear Columns

                if (DataSetForImport != null)
                {
                    // Rows and columns are both removed so that ReadXml builds the schema from
                    // this file, instead of reusing columns left from an earlier read. Reset also
                    // drops the relations and constraints of nested tables, which would make the
                    // clearing throw; the loop then finds no tables left.
                    DataSetForImport.Reset();
                    foreach (DataTable DT in DataSetForImport.Tables)
                    {
                        DT.Clear();
                        DT.Columns.Clear();
                    }
                }

                try
                {
                    // A null DataSet fails here, inside the try, so it is reported as a read error
                    // with 0 returned.
                    DataSetForImport.ReadXml(FilePathAndName);
                }

                catch (Exception ex)
                {
                    Errordescription = "Error in read [" + FilePathAndName + "] file.\n" + ex.Message;
                    return 0;
                }
            }
            #endregion

            #region Check for PCB bank exist
            // Bank and Command are read from the first row of the first table, so a file without
            // them is refused here.
            if (DataSetForImport.Tables.Count == 0 || DataSetForImport.Tables[0].Rows.Count == 0 ||
                !DataSetForImport.Tables[0].Columns.Contains("Bank") || !DataSetForImport.Tables[0].Columns.Contains("Command"))
            {
                Errordescription = "File [DorvotroBank.xml] has no Bank and Command in its first row.";
                return 0;
            }
            // Only the first row of the first table is checked. The Bank value is upper-cased
            // before comparing, so its case does not matter.
            if (DataSetForImport.Tables[0].Rows[0]["Bank"].ToString().ToUpper() != "PCB")
            {
                Errordescription = "ფაილი [DorvotroBank.xml] არ არის გაკნუთვნილი PCB ბანკისთვის!\n" +
                                    "File [DorvotroBank.xml] is not for PCB Bank! \n" +
                                    " Contents is ["+ DataSetForImport.Tables[0].Rows[0]["Bank"].ToString().ToUpper() +"]";
                return 0;
            } 
            #endregion

            #region return selected option
            // Unlike the bank check, the command match is case-sensitive. Accelerated and plain
            // variants share a code, so "PaymentGELBulkAccelerated" and "PaymentGELBulk" both
            // return 4.
            switch (DataSetForImport.Tables[0].Rows[0]["Command"].ToString())
            {
                case "Statement":
                    return 1;
                case "GetCurrencyRate":
                    return 2;
                case "PaymentGELAccelerated":
                case "PaymentGEL":
                    return 3;
                case "PaymentGELBulkAccelerated":
                case "PaymentGELBulk":
                    return 4;
                case "PaymentForeign":
                    return 5;
                default:
                    Errordescription = "გაურკვეველი ბრძანება!\n" +
                                       "Unrecognize command ["+ DataSetForImport.Tables[0].Rows[0]["Command"].ToString().ToUpper() +"]";
                    return 0;
            } 
            #endregion
        }
        #endregion
    }
}
