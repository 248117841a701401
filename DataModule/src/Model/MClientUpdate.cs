/*
 * Serializable update-file entry holding an id, a file name and time text, as carried in
 * ClassMsg.clientupdate.
 */
using System;
using System.Net.Sockets;
namespace DataModule.Model
{
    [Serializable]
    public class MClientUpdate
    {
        public int id;
        public string filename;
        public string updatetime;
    }
}
