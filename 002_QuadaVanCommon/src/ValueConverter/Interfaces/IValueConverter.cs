/*
 * Converts an input of type Tin to an output of type To; the output type parameter comes first.
 */
namespace QuadaVan.Common.ValueConverter.Interfaces
{
    public interface IValueConverter<To,Tin>
    {
        To Convert(Tin val);
    }
}
