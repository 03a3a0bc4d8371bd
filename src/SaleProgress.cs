/*
 * Serializable record of when a sale started and whether it completed.
 */
using System;

[Serializable]
public class SaleProgress
{
    public DateTime startTime;
    public bool completed;
}
