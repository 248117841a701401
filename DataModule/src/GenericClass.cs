/*
 * Empty record base; box<T> wraps a serializable list of subclasses having parameterless
 * constructors.
 */
using System;
using System.Collections.Generic;

namespace DataModule
{
    [Serializable]
    public class box<T> where T: GenericClass,new()
    {
        public List<T> data = new List<T>();
    }



    [Serializable]
    public class GenericClass
    {

    }
}
