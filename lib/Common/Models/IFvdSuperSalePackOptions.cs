/*
 * An empty marker interface for super sale pack options, with no members.
 */
namespace Common.Models
{
    public interface IFvdSuperSalePackOptions
    {
    }
}
