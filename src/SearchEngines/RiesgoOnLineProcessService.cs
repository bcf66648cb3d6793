/*
 * Wraps the people-search client for one lookup by name. It passes its own stopwatch subscribers
 * through to a fresh client, requests the default first page, and turns a null or zero-result
 * response into an empty list.
 */
using Abp.Domain.Entities;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using Abp.Extensions;
using Abp.IO.Extensions;
using Abp.Json;
using Abp.Timing;
using Abp.UI;
using Castle.Core.Internal;
using Microsoft.EntityFrameworkCore;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Peltafen.Compliance.Authorization.Users;
using Peltafen.Compliance.BribelixModule.Entities;
using Peltafen.Compliance.BribelixModule.SearchEngines;
using Peltafen.Compliance.Diagnostics;
using Peltafen.Compliance.SettingsModels;

namespace Peltafen.Compliance.BribelixModule.SearchEngines
{
    internal sealed class RiesgoOnLineProcessService
    {
        public event StopwatchEventHandler PreparationDuration;
        public event StopwatchEventHandler GatewayDuration;
        public event StopwatchEventHandler ProcessDuration;

        public async Task<List<ROLPersona>> GetPeopleListAsync(string nombre, string cuit)
        {
            RiesgoOnLineClient webClient = new RiesgoOnLineClient();
            // += copies each event's subscriber list as it stands now, so handlers added to this
            // service later do not reach this client.
            webClient.PreparationDuration += PreparationDuration;
            webClient.GatewayDuration += GatewayDuration;
            webClient.ProcessDuration += ProcessDuration;
            var rolPersonasResponse = await webClient.GetPeopleListAsync(nombre);
            // A null response, which means the client recorded an error, and a response with zero
            // results both return an empty list, so callers cannot tell them apart here.
            if (rolPersonasResponse == null || rolPersonasResponse.TotalResults == 0)
                return new List<ROLPersona>();


            return rolPersonasResponse.List;
        }
    }
}
