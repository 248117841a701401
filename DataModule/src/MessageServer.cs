/*
 * Serializable title-and-content pair of strings, both null until assigned.
 */
using System;

namespace DataModule
{
    [Serializable]
    public class MessageServer
    {
        public string title;
        public string content;
    }
}
