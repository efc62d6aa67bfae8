/*
 * Declares the single Run operation that each Work subclass implements to perform one job.
 */
namespace DocDown3_net40
{
    interface Iwork
    {
        void Run();
    }
}
