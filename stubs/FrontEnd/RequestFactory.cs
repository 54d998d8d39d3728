// Stand-in for the broker's trading front end (not available): the entity types the front end reads
// that the terminal itself only sends, added to the terminal's own factory.
using System;
using System.Collections.Generic;
using System.Linq;
using SELRABEX.Common.DataStructures;
using SELRABEX.Common.Helpers;

namespace FrontEnd
{
    public sealed class RequestFactory : IADFactory
    {
        private static readonly Type[] Requests = { typeof(ClientOrderEntity), typeof(ArchiveRequestEntity), typeof(EnrollCertificateEntity), typeof(BrokerRecommendationEntity), typeof(TradeLimitRequestEntity) };
        private readonly IADFactory _inner;

        public RequestFactory(IADFactory inner)
        {
            _inner = inner;
        }

        public IADSerializable Create(EntityType type)
        {
            return _inner.Create(type)
                   ?? Requests.Select(t => (IADSerializable)Activator.CreateInstance(t)).FirstOrDefault(e => e.TypeID == type);
        }

        public List<Type> GetTypes()
        {
            var types = _inner.GetTypes();
            types.AddRange(Requests.Where(t => !types.Contains(t)));
            return types;
        }
    }
}
