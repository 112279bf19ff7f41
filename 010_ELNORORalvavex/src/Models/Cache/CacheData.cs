/*
 * Pairs a cached value with a timestamp; the one-argument constructor stamps the current local
 * time, the other takes a given time.
 */
using System;
using SQLite;

namespace ELNORO.Ralvavex.Models.Cache
{
    public class CacheData<T>
    {
        public CacheData(T t)
        {
            Value = t;
            DateTime = DateTime.Now;
        }

        public CacheData(T t, DateTime dateTime)
        {
            Value = t;
            DateTime = dateTime;
        }

        public T Value { get; set; }

        public DateTime DateTime { get; set; }
    }
}
