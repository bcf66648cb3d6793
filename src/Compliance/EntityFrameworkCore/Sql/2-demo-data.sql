-- Demo data: tenant 1 with the Bribelix feature enabled, its admin (user 1) holding every
-- permission the services name, and a host user (user 2) holding the host settings permissions.
-- Tenant 1's "BRIBELIX.src" service endpoint (its password comes from the unirest service).
-- No subscription plan is made.
INSERT INTO TenantFeatures (TenantId, Name, Value) VALUES (1, 'Bribelix', 'true')$$
INSERT INTO Users (Id, TenantId, UserName, IsAdmin) VALUES (1, 1, 'admin', 1), (2, NULL, 'host', 0)$$
INSERT INTO UserPermissions (TenantId, UserId, Name, IsGranted) VALUES
  (1, 1, 'Pages', 1), (1, 1, 'Bribelix', 1), (1, 1, 'Bribelix.Tenant.BatchConfig', 1),
  (1, 1, 'Bribelix.Settings', 1), (1, 1, 'Bribelix.SiguimientoBCRA', 1),
  (NULL, 2, 'Pages', 1), (NULL, 2, 'Bribelix.Host', 1), (NULL, 2, 'Bribelix.Host.Settings', 1)$$
INSERT INTO ExternalServiceEndpoints (TenantId, Name, BaseUrl, UserName, Password) VALUES (1, 'BRIBELIX.src', 'http://127.0.0.1:5099', 'demo-src', NULL)$$
