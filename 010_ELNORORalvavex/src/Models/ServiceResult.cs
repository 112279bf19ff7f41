/*
 * Wraps a value with a success flag and the time it was set. Unless they are passed in, Result
 * defaults to true and SetDate to the local DateTime.Now at construction.
 */
using System;

namespace ELNORO.Ralvavex.Models;

public class ServiceResult<T>
{
    public ServiceResult(T t)
    {
        Value = t;
        SetDate = DateTime.Now;
        Result = true;
    }

    public ServiceResult(T t, bool result)
    {
        Value = t;
        SetDate = DateTime.Now;
        Result = result;
    }

    public ServiceResult(T t, bool result, DateTime setDate)
    {
        Value = t;
        SetDate = setDate;
        Result = result;
    }

    public T? Value { get; set; }
    public bool Result { get; set; }
    public DateTime SetDate { get; set; }
}
