/*
 * Prism pub-sub event whose subscribers receive a MediaResult payload.
 */
using Inspection.Management.Model.Entities.Shared;
using Prism.Events;

namespace Inspection.Management.Model.Events
{
    public class MediaResultEvent : PubSubEvent<MediaResult>
    {
    }
}
