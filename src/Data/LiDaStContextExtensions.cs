/*
 * Keeps AnimalInfo rows whose DisposalDate is null or strictly later than dos; a date equal to dos
 * is dropped.
 */
using System;
using System.Linq;
using LiDaSt.Data;

namespace LiDaSt.Data
{
    public static class LiDaStContextExtensions
    {
        public static IQueryable<AnimalInfo> DisposalDateFilter(this IQueryable<AnimalInfo> ai, DateTime dos) => ai.Where(_ => _.DisposalDate == null || _.DisposalDate > dos);
    }
}
