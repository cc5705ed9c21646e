/*
 * Declares an interface with no members; the set provider's Begin call optionally takes one.
 */
namespace Talrotro.FunctionBuilder.Metadata.Data.Interfaces
{
    public interface IFunctionData
    {
    }
}
