/*
 * Serializable message envelope carrying a command, type and state, source and target strings,
 * paging and sort settings, and payloads as an ArrayList, DataTables, raw bytes, a boxed record
 * list or update entries.
 */
using System;
using System.Data;
using System.Collections;
using DataModule.Model;
using System.Collections.Generic;

namespace DataModule
{
     [Serializable]
     public class ClassMsg
     {
          public msgCommand cmd = msgCommand.None;
          public msgType mtype = msgType.None;
          public msgState state = msgState.none;

          public string source = String.Empty;
          public string target = String.Empty;

        
          public string sourceRecvedDoAction = "";
          public string targetRecvedDoAction = "";


        public string msgRlt = "";
          
          public string methodName = "";
         public string orderByField = "";
         public string orderDirection = "desc";

         public string user = "";
        public ArrayList aryList = new ArrayList();
        public List<DataTable> tables = new List<DataTable>();
        public byte[] bBinary = null;

       
        
        public bool msgRltDisplay = true;
        public bool queryWhere = false;
        public bool displayDisabled = false;
        public bool isManualQuery = false;
        public bool isExport = false;
        public int iAllDataCount = 0;
        public int iTargetPageIndex = 1;


        /// <summary>
        /// Null until assigned, unlike aryList and tables, which start as empty collections.
        /// </summary>
        public box<GenericClass> boxData;

        public List<MClientUpdate> clientupdate;

        /// <summary>
        /// Set to the local clock time when the message object is built.
        /// </summary>
        public DateTime dtNowTime = System.DateTime.Now;
     }
}
