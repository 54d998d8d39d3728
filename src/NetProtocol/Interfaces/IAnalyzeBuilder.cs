/*
 * Internal contract that turns a Mapping into an AnalyzeEntity delegate for a chosen type argument
 * T.
 */
using System.Linq.Expressions;
using NetProtocol.Delegates;
using NetProtocol.Entities;

namespace NetProtocol.Interfaces
{
    internal interface IAnalyzeBuilder
    {
        AnalyzeEntity AnalyzeEntity<T>(Mapping mapping);
    }
}
