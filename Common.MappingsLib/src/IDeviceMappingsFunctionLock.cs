/*
 * Function-lock interface that adds a settable integer Id to IMappingsFunctionLock.
 */
namespace Common.MappingsLib
{
    public interface IDeviceMappingsFunctionLock : IMappingsFunctionLock
    {
        int Id { get; set; }

    }
}
