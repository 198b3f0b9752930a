/*
 * Forwards exceptions, with optional string properties, to the Firebase service as non-fatal
 * errors. That service is resolved once through DependencyService when the static field is
 * initialized.
 */
using System;
using System.Collections.Generic;
using ElsaNor.Interfaces.Services;
using Xamarin.Forms;

namespace ElsaNor.Services
{
    public static class ErrorReportingService
    {
        private static readonly IFirebaseService _firebaseService = DependencyService.Get<IFirebaseService>();
        
        public static void TrackError(System.Exception ex, Dictionary<string, string> prop = null)
        {
            _firebaseService.LogNonFatalException(ex, prop);
        }
    
    }
}
